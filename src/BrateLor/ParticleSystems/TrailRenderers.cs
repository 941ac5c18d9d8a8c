/*
 * Collects every TrailRenderer under this object at Start so that their auto-destruct flags can
 * later be switched together.
 */
namespace BrateLor.ParticleSystems
{

    [System.Serializable]
    public class TrailRenderers : UnityEngine.MonoBehaviour
    {

        [UnityEngine.HideInInspector]
        public UnityEngine.TrailRenderer[] trailRenderers;

        protected virtual void Awake()
        {


        }

        protected virtual void Start()
        {

            trailRenderers = GetComponentsInChildren<UnityEngine.TrailRenderer>();

        }

        protected virtual void Update()
        {



        }

        /// <summary>
        /// Only the renderers found at Start are affected; renderers added later keep their own
        /// setting.
        /// </summary>
        public void setAutoDestruct(bool value)
        {
            for (int i = 0; i < trailRenderers.Length; i++)
            {

                trailRenderers[i].autodestruct = value;

            }
        }
    }
}
