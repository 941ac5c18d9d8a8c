/*
 * Shows a panel offering a reborn or an exit. The panel hides itself only when the gameplay
 * singleton accepts the reborn.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Spine.Unity;
using Spine;
using Simple_Unity_UI.Scripts;

public class OneMoreChange : MonoBehaviour {

    // Use this for initialization
    void Start () {
        
    }
    public void Show()
    {
        gameObject.SetActive(true);
       
    }
    
    public void OnRebornButtonClicked()
    {
        // OnReborn reports whether the reborn went through. On false the panel stays open, so exit
        // remains available.
        if (Gameplay.Instance.OnReborn(-1, true))
        {
            gameObject.SetActive(false);
        }
    }

    public void OnExitClicked()
    {
        Gameplay.Instance.Exit();
        
    }
	
	// Update is called once per frame
	void Update () {
	}
}
