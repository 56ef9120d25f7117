/*
 * Pools Animators keyed by an animation asset ID. Each new entry instantiates the shared role
 * controller prefab, which is loaded into a static handle whenever a pool is constructed. It then
 * looks up the ID in ImageAnimaConfigCategory, loads that entry's RuntimeAnimatorController (once
 * per ID), assigns it and sets half playback speed. As in the GameObject pool, live animators hang
 * under an active "RolePoolFree" root and released ones under an inactive "RolePool" root, and both
 * roots survive scene loads. OnDestroy unloads the stored controller handles and the prefab handle,
 * destroys both roots and clears the singleton.
 */
using System.Collections.Generic;
using HotfixScript;
using UnityEngine;
using ABundle;
using DataConfig;

/// <summary>
/// 使用GameObject 构建缓存池
/// </summary>
public class GameRoleViewPool : ObjectPool<int, Animator>
{
    private static GameRoleViewPool m_instance;

    /// <summary>
    /// 动画控制器Gameobject
    /// </summary>
    private static AssetObject animaControlObj = null;
    /// <summary>
    /// Asset path of the prefab that supplies the Animator component every pooled object is built
    /// from.
    /// </summary>
    private static string animaKey = "FilePack/Model/role_control";

    private Transform m_poolTrans;
    private Transform m_freeTrans;

    public static GameRoleViewPool Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameRoleViewPool();
            }
            return m_instance;
        }
    }

    Dictionary<int, AssetObject> m_assetRequestDic = new Dictionary<int, AssetObject>();

    public GameRoleViewPool() : base(0)
    {
        m_poolTrans = new GameObject("RolePool").transform;
        m_freeTrans = new GameObject("RolePoolFree").transform;
        GameObject.DontDestroyOnLoad(m_poolTrans.gameObject);
        GameObject.DontDestroyOnLoad(m_freeTrans.gameObject);
        m_poolTrans.gameObject.SetActive(false);
        animaControlObj = AssetComp.Instance.LoadAsset(animaKey, typeof(GameObject));
    }

    protected override Animator OnCreate(int animaAssetId)
    {
        var animaConfig = ImageAnimaConfigCategory.Instance.Get(animaAssetId);
        //创建动画控制器并且设置动态加载的动画配置
        GameObject animaObj = GameObject.Instantiate(animaControlObj.asset) as GameObject;
        animaObj.SetActive(true);
        Animator animator = animaObj.GetComponent<Animator>();
        // The handle is loaded once per ID and stored so OnDestroy can unload it.
        if (!m_assetRequestDic.TryGetValue(animaAssetId, out var controllerAsset))
        {
            controllerAsset = AssetComp.Instance.LoadAsset(animaConfig.animaAsset, typeof(RuntimeAnimatorController));
            m_assetRequestDic[animaAssetId] = controllerAsset;
        }
        animator.runtimeAnimatorController = controllerAsset.asset as RuntimeAnimatorController;
        // Every pooled animator plays at half speed; a caller wanting another rate has to set it
        // after Get.
        animator.speed = 0.5f;
        //添加至缓存容器下
        animaObj.transform.SetParent(m_freeTrans);
        return animator;
    }

    protected override void OnRelease(Animator obj)
    {
        if (m_poolTrans != null && obj != null)
        {
            obj.transform.SetParent(m_poolTrans);
        }
        else if (obj != null)
        {
            // When there is no pool root, release destroys the whole GameObject rather than just
            // the Animator component.
            GameObject.Destroy(obj.gameObject);
        }
    }

    protected override void OnRemove(Animator obj)
    {
        if (obj != null)
        {
            GameObject.Destroy(obj.gameObject);
        }
    }

    public override Animator Get(int k)
    {
        Animator animator = base.Get(k);
        animator.transform.SetParent(m_freeTrans);
        return animator;
    }

    protected override void OnDestroy()
    {
        foreach (var item in m_assetRequestDic)
        {
            item.Value.UnLoad();
        }
        m_assetRequestDic.Clear();
        m_assetRequestDic = null;
        animaControlObj.UnLoad();
        if (m_poolTrans != null)
            GameObject.Destroy(m_poolTrans.gameObject); m_poolTrans = null;
        if (m_freeTrans != null)
            GameObject.Destroy(m_freeTrans.gameObject); m_freeTrans = null;

        m_instance = null;
    }
}
