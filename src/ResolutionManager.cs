/*
 * Base class that classifies the screen as portrait or landscape each frame. It then calls the
 * hooks that subclasses override, in this order: OnUpdate from Check, then OnHanleChangeViewGP,
 * then OnHandle.
 */
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
    protected float ratio;
    protected string orient;
    protected string orientStart;
    [SerializeField] protected int RefX = 540;
    [SerializeField] protected int RefY = 960;
    private void Awake()
    {
        ratio = (float)RefY / (float)RefX;
        // OnSetUp runs before orient is set, so overrides see it as null; ratio is already
        // computed, for example 960 / 540 ≈ 1.778.
        OnSetUp();
        orient = "Portrail";
    }

    private void Start()
    {
        ratio = (float)RefY / (float)RefX;
    }

    public virtual void OnSetUp() { }
    private void OnRectTransformDimensionsChange()
    {

    }
    public void Check()
    {
        // A square screen counts as landscape.
        if (Screen.width < Screen.height)
        {
            orient = "Portrail";
        }
        else
        {
            orient = "Landscape";
        }
        OnUpdate();
    }

    public virtual void OnUpdate() { }

    public void Update() {
        Check();
        OnHanleChangeViewGP();
        OnHandle();
    }

    public virtual void OnHandle() { }
    public virtual void OnHanleChangeViewGP() { }
}
