/*
 * Keeps reusable clones of Spine SkeletonAnimation templates that sit as children of this object.
 * samples maps each template to a name built from its path, and New hands out an idle clone of
 * that template or instantiates a new one. Update takes back any handed-out clone once it or its
 * parent becomes inactive. Idle clones wait, hidden, under m_unsedHolder. The single instance is
 * created through UIHelper and kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Spine.Unity;
using UnityEngine.UI;

public class SpineAvatarPool : MonoBehaviour
{
	private Dictionary<string, SkeletonAnimation> m_samples;

    /// <summary>
    /// Pool entry: the clone, the samples key it was cloned from, and whether it has been handed
    /// out and not yet reclaimed.
    /// </summary>
    class SpineInfo
    {
        public SpineInfo(SkeletonAnimation _skeletonAnimation, string _spawnName)
        {
            skeletonAnimation = _skeletonAnimation;
            spawnName = _spawnName;
            bInUsed = false;
        }

        public bool bInUsed;
        public SkeletonAnimation skeletonAnimation;
        public string spawnName;

        /// <summary>
        /// Null once the clone has been destroyed, which lets the RemoveAll calls drop such
        /// entries.
        /// </summary>
        public GameObject gameObject
        {
            get { return skeletonAnimation == null ? null : skeletonAnimation.gameObject; }
        }
    }

	private List<SpineInfo> m_pools = new List<SpineInfo>();

	private static SpineAvatarPool s_instance = null;
	public static SpineAvatarPool Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = UIHelper.Instance.New<SpineAvatarPool>(null);
				DontDestroyOnLoad(s_instance.gameObject);
			}
			return s_instance;
		}
	}

    /// <summary>
    /// Built once, on first access, from every SkeletonAnimation under this object, including
    /// inactive ones. The key joins the names from just below this object down to the template with
    /// underscores, so template Idle under child Hero becomes Hero_Idle. Two templates with the
    /// same path make Dictionary.Add throw, and templates added after the first access are not
    /// seen.
    /// </summary>
    public Dictionary<string, SkeletonAnimation> samples
    {
        get
        {
            if (m_samples == null)
            {
                m_samples = new Dictionary<string, SkeletonAnimation>();
                SkeletonAnimation[] sas = gameObject.GetComponentsInChildren<SkeletonAnimation>(true);
                foreach (SkeletonAnimation sa in sas)
                {
                    string fullName = sa.gameObject.name;
                    for (Transform pr = sa.transform.parent; pr != transform; pr = pr.parent)
                    {
                        fullName = pr.name + "_" + fullName;
                    }
                    m_samples.Add(fullName, sa);
                }
            }
            return m_samples;
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// Hides the templates, which are the direct children, and reads samples so the name map is
    /// built now rather than on the first New.
    /// </summary>
    public void Init()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        var loadedSamples = samples;
    }

    /// <summary>
    /// bInUsed is left set here; the next Update sees the clone inactive, reparents it again and
    /// clears the flag.
    /// </summary>
    public void ClearAll()
    {
        m_pools.RemoveAll(spineInfo => spineInfo.gameObject == null);
        foreach (var spineInfo in m_pools)
        {
            spineInfo.gameObject.SetActive(false);
            spineInfo.skeletonAnimation.transform.SetParent(m_unsedHolder, false);
        }
    }

    /// <summary>
    /// Parent for idle clones and for clones requested without a parent.
    /// </summary>
    [SerializeField]
    private Transform m_unsedHolder;
	/// <summary>
	/// Returns an inactive instance cloned from the same template if one exists, or else clones a
	/// new one; either goes under pr, or under the unused holder when pr is null. Returns null for
	/// an unknown name.
	/// </summary>
	public SkeletonAnimation New(string spineName, Transform pr = null)
	{
        if (!samples.ContainsKey(spineName))
        {
            Debug.LogErrorFormat("Dont have spine {0}", spineName);
            return null;
        }
        SkeletonAnimation spine = samples[spineName];
		
        // A template that is registered in samples but has since been destroyed yields null.
        if (spine == null)
        {            
            return null;
        }

        int iIndex = -1;
        m_pools.RemoveAll(spineInfo => spineInfo.gameObject == null);
        // Reuse takes the first inactive clone made from the same template; clones of other
        // templates are never reused for this name.
        for (int i = 0; i < m_pools.Count; i++)
        {
            if (!m_pools[i].gameObject.activeSelf)
            {
                if (m_pools[i].spawnName == spineName)
                {
                    iIndex = i;
                    break;
                }
            }
        }

        SkeletonAnimation spineAvatarReturn = null;
        if (iIndex != -1)
        {
            spineAvatarReturn = m_pools[iIndex].skeletonAnimation;
            spineAvatarReturn.transform.SetParent(pr != null ? pr : m_unsedHolder, false);
        }
        else
        {
            spineAvatarReturn = GameObject.Instantiate<SkeletonAnimation>(spine, pr != null ? pr : m_unsedHolder);
            iIndex = m_pools.Count;
            m_pools.Add(new SpineInfo(spineAvatarReturn, spineName));
        }
        // Scale is reset to one for reused and new clones alike before the clone is shown.
        spineAvatarReturn.transform.localScale = Vector3.one;
        spineAvatarReturn.gameObject.SetActive(true);
        m_pools[iIndex].bInUsed = true;
        return spineAvatarReturn;
	}

    /// <summary>
    /// Treats an in-use instance as released once it or its direct parent is inactive, then hides
    /// it and moves it back under the unused holder. Only the direct parent is checked, not higher
    /// ancestors. An instance destroyed with its parent leaves the pool.
    /// </summary>
    void Update()
    {
        m_pools.RemoveAll(spineInfo => spineInfo.gameObject == null);
        foreach (var spineInfo in m_pools)
        {
            bool bActiveAll = spineInfo.gameObject.activeSelf;

            if (spineInfo.skeletonAnimation.transform.parent != null && bActiveAll)
                bActiveAll = spineInfo.skeletonAnimation.transform.parent.gameObject.activeSelf;

            // A clone handed to an inactive parent is reclaimed on the next Update.
            if (spineInfo.bInUsed && !bActiveAll)
            {
                spineInfo.gameObject.SetActive(false);
                spineInfo.skeletonAnimation.transform.SetParent(m_unsedHolder, false);
                spineInfo.bInUsed = false;
            }
        }
    }
}
