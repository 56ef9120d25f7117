/*
 * Pools GameObjects keyed by asset path. The first request for a path loads the asset once and
 * caches the handle; each pooled object is an instance of that asset, or a blank GameObject for an
 * empty key. Live objects sit under an active "GameObjectPoolFree" root, and released ones move
 * under an inactive "GameObjectPool" root, which hides them without deactivating each one; both
 * roots survive scene loads. OnDestroy unloads every cached asset, destroys both roots and clears
 * the singleton, so the next Instance access builds a fresh pool.
 */
using System.Collections.Generic;
using ABundle;
using DataConfig;
using HotfixScript;
using UnityEngine;

/// <summary>
/// 使用GameObject 构建缓存池
/// </summary>
public class GameObjectPool : ObjectPool<string, GameObject>
{
    private static GameObjectPool m_instance;

    private Transform m_poolTrans;
    private Transform m_freeTrans;
    public static GameObjectPool Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObjectPool();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Asset handles per path, kept so each path is loaded once and so OnDestroy can unload them
    /// all.
    /// </summary>
    Dictionary<string, AssetObject> m_assetRequestDic = new Dictionary<string, AssetObject>();

    public GameObjectPool() : base(0)
    {
        m_poolTrans = new GameObject("GameObjectPool").transform;
        m_freeTrans = new GameObject("GameObjectPoolFree").transform;
        GameObject.DontDestroyOnLoad(m_poolTrans.gameObject);
        GameObject.DontDestroyOnLoad(m_freeTrans.gameObject);
        m_poolTrans.gameObject.SetActive(false);
        SetObjCacheWaitTime(0.3f);
    }

    protected override GameObject OnCreate(string k)
    {
        UnityEngine.Object asset = null;
        // The sentinel key skips loading and falls through to the blank GameObject branch; Get
        // maps null or empty keys to it, so Get("") yields an empty new GameObject.
        if (k != "nullGameObject")
        {
            if (!m_assetRequestDic.ContainsKey(k))
            {
                m_assetRequestDic[k] = AssetComp.Instance.LoadAsset(k, typeof(UnityEngine.Object));
                if (m_assetRequestDic[k] == null)
                {
                    Debug.LogError(k);
                }
            }
            asset = m_assetRequestDic[k]?.asset;
        }
        GameObject gameObject = null;
        if (asset == null)
        {
            gameObject = new GameObject();
        }
        else
            gameObject = GameObject.Instantiate(asset) as GameObject;


        //添加至缓存容器下
        gameObject.transform.SetParent(m_freeTrans);
        return gameObject;
    }

    protected override void OnRelease(GameObject obj)
    {
        if (m_poolTrans != null && obj != null)
        {
            obj.transform.SetParent(m_poolTrans);
        }
        else if (obj != null)
        {
            GameObject.Destroy(obj);
        }
    }

    protected override void OnRemove(GameObject obj)
    {
        if (obj != null)
        {
            GameObject.Destroy(obj);
        }
    }

    public override GameObject Get(string k)
    {
        if (string.IsNullOrEmpty(k))
        {
            k = "nullGameObject";
        }

        // Moving a reused object from the inactive root to the active root makes it active in the
        // hierarchy again.
        GameObject gameObject =  base.Get(k);
        gameObject.transform.SetParent(m_freeTrans);
        return gameObject;
    }

    protected override void OnDestroy()
    {
        foreach (var item in m_assetRequestDic)
        {
            item.Value?.UnLoad();
        }
        m_assetRequestDic.Clear();
        m_assetRequestDic = null;
        if (m_poolTrans != null)
            GameObject.Destroy(m_poolTrans.gameObject); m_poolTrans = null;
        if (m_freeTrans != null)
            GameObject.Destroy(m_freeTrans.gameObject); m_freeTrans = null;

        m_instance = null;
    }

    protected override int CacheCount => 10;
}
