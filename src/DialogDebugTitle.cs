/*
 * Displays the current dialog id as a debug label, made visible only when the cheat manager allows
 * cheats and the static Active flag is set.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.managers.cheatManager;

public class DialogDebugTitle : MonoBehaviour
{
    public static bool Active = false;

    [SerializeField]
    private Text Text;


    /// <summary>
    /// Runs in the editor, so the object is saved hidden with empty text; this class re-enables it
    /// only when cheats are allowed.
    /// </summary>
    private void OnValidate()
    {
        gameObject.SetActive(false);
        Text = GetComponentInChildren<Text>();
        Text.text = string.Empty;
    }

    void Start()
    {
         if (CheatManager.Instance.CanCheat())
		{
            this.gameObject.SetActive(Active);
		}
    }

    public void SetText(string str){

        this.Text.text = str;
       if (CheatManager.Instance.CanCheat())
		{
            this.gameObject.SetActive(Active);
		}
    }
   
}
