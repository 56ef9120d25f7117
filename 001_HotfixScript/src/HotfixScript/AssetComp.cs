/*
 * Loads assets from asset bundles through one ABundleAsset and keeps sprite atlases loaded for the
 * life of the component. OnInit starts bundle initialization and, once the bundle reports
 * InitFinish, sends "assetFinish" so other code can begin loading. Atlases arrive two ways:
 * through Unity's SpriteAtlasManager.atlasRequested callback, and through explicit LoadSprite
 * calls. Both paths share the two caches, so an atlas stays loaded until OnDestroy unloads
 * everything. Text and byte loads are read and unloaded at once and are not cached.
 */
using ABundle;
using UnityEngine;
using UnityEngine.U2D;
using System;
using System.Collections.Generic;

namespace HotfixScript
{

    public class AssetPathDefine
    {
        public const string atlasPath = "FilePack/Atlas/";
        public const string atlasEquipPath = "FilePack/Atlas/Atlas_Equip";
        public const string atlasCommonPath = "FilePack/Atlas/Atlas_Common";
        public const string atlasHeadIconPath = "FilePack/Atlas/Atlas_HeadIcon";
        public const string configPath = "DirPack/Config/";
        public const string atlasBattlePath = "FilePack/Atlas/Atlas_BattleView";
        public const string atlasSkillPath = "FilePack/Atlas/Atlas_Equip";
        public const string baoxiangPath = "FilePack/Atlas/Atlas_Baoxiang";

    }

    /// <summary>
    /// Singleton component; Instance is set in OnInit and cleared in OnDestroy, so it is only
    /// usable between the two.
    /// </summary>
    public class AssetComp : EntityObject
    {
        public static AssetComp Instance;

        /// <summary>
        /// Keyed by the bare name passed in, not the full path; holds every cached AssetObject
        /// until OnDestroy unloads them all.
        /// </summary>
        private Dictionary<string, AssetObject> assetRequestDic;
        private ABundleAsset bundleAsset;
        /// <summary>
        /// Mirrors assetRequestDic with the loaded SpriteAtlas, keyed by the same names, so lookups
        /// skip the cast.
        /// </summary>
        private Dictionary<string, SpriteAtlas> spriteAtlaDic;


        protected override void OnInit()
        {
            assetRequestDic = new Dictionary<string, AssetObject>();
            spriteAtlaDic = new Dictionary<string, SpriteAtlas>(20);
            // Disabled because the component has no per-frame work.
            this.enabled = false;
            Instance = this;
            // Hooked before bundle init finishes, so an atlas request that comes in early still
            // reaches atlasRequested.
            SpriteAtlasManager.atlasRequested += atlasRequested;
            bundleAsset = new ABundleAsset();
            bundleAsset.Initialize(false, BundleAssetInitFinish);
        }

        private void BundleAssetInitFinish(ABundleStateEnum aBundleState, string msg, float process)
        {
            if (aBundleState == ABundleStateEnum.InitFinish)
            {
                this.SendMessageEvent("assetFinish", this.Entity);
            }
        }
      

        /// <summary>
        /// Unity raises this when a sprite references an atlas that isn't loaded yet; the name gets
        /// the atlasPath prefix, e.g. "Atlas_Common" loads "FilePack/Atlas/Atlas_Common". A cached
        /// name is reused without reloading, including one first loaded by LoadSprite.
        /// </summary>
        private void atlasRequested(string resAsset, Action<SpriteAtlas> callback)
        {
            if (!assetRequestDic.ContainsKey(resAsset))
            {
                this.assetRequestDic.Add(resAsset, LoadAsset(AssetPathDefine.atlasPath + resAsset, typeof(SpriteAtlas)));
                this.spriteAtlaDic.Add(resAsset, this.assetRequestDic[resAsset].asset as SpriteAtlas);
            }
            callback.Invoke(assetRequestDic[resAsset].asset as SpriteAtlas);
        }

        /// <summary>
        /// 读取图片应该按图集加载，不要按图片加载
        /// </summary>
        public Sprite LoadSprite(string resAsset, string sprteName)
        {
            // Unlike atlasRequested, resAsset is used as the full load path and as the cache key,
            // so callers pass paths such as AssetPathDefine.atlasCommonPath.
            if (!this.assetRequestDic.ContainsKey(resAsset))
            {
                this.assetRequestDic.Add(resAsset, LoadAsset(resAsset, typeof(SpriteAtlas)));
                this.spriteAtlaDic.Add(resAsset, this.assetRequestDic[resAsset].asset as SpriteAtlas);
            }
            return this.spriteAtlaDic[resAsset].GetSprite(sprteName);
        }

        public AssetObject LoadAsset(string fullePath, Type type)
        {
            return bundleAsset.LoadAsset(fullePath, type);
        }
        public AssetObject LoadAsset(string packPath, string assetName, Type type)
        {
            return bundleAsset.LoadAsset(packPath, assetName, type);
        }

        public string LoadText(string path)
        {
            // Returns "" when the load fails or yields no asset, so callers test with
            // string.IsNullOrEmpty.
            AssetObject assetObject = bundleAsset.LoadAsset( path, typeof(TextAsset));
            if (assetObject == null)
            {
                return "";
            }
            if(assetObject.asset==null)
            {
                return "";
            }
            string text = (assetObject.asset as TextAsset).text;
            // The text is copied out before unloading, so the returned string stays valid after
            // the asset is released.
            assetObject.UnLoad();
            return text;
        }
        public byte[] LoadBytes(string path)
        {
            var assetObject = bundleAsset.LoadAsset(path, typeof(TextAsset));
            // Unlike LoadText, there is no null check here; a missing asset fails at this line.
            var bytes = (assetObject.asset as TextAsset).bytes;
            assetObject.UnLoad();
            return bytes;
        }

        /// <summary>
        /// Unloads each cached atlas, then unhooks atlasRequested so Unity stops calling into a
        /// torn-down component.
        /// </summary>
        protected override void OnDestroy()
        {
            if (assetRequestDic != null)
            {
                foreach (var item in assetRequestDic)
                {

                    item.Value.UnLoad();
                }
                assetRequestDic.Clear();
                assetRequestDic = null;
            }
            this.spriteAtlaDic.Clear();
            this.spriteAtlaDic = null;
            SpriteAtlasManager.atlasRequested -= atlasRequested;
            Instance = null;
        }
    }
}
