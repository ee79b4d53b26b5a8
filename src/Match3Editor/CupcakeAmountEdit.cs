/*
 * Lets the editor set a cupcake block's amount. Typing in the input field sends the parsed number
 * to the tool button. While the cupcake tool is selected, holding Alt with a top-row digit key
 * writes that digit into the field, and that text change fires the same listener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace  Match3Editor
{
    public class CupcakeAmountEdit : MonoBehaviour
    {
        [SerializeField] private InputField InputField;
        [SerializeField] private ToolButton ToolButton;
        private void Start()
        {
            InputField.onValueChanged.AddListener(value => { ToolButton.SetBlockAmount(value.ParseOrDefault(8)); });
            
        }

        private void Update()
        {
            if (ServiceLocator.Instance.ToolManager.CurrentTool.BlockType == Match3.BlockType.CupcakeBlock)
            {
                if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.AltGr))
                {
                    for (KeyCode keyCode = KeyCode.Alpha0; keyCode <= KeyCode.Alpha9; keyCode++)
                    {
                        if (Input.GetKey(keyCode))
                        {
                            // Digit key codes are consecutive, so Alpha7 minus Alpha0 gives 7. If
                            // several digits are held, the highest one is written last and wins.
                            int value = (keyCode - KeyCode.Alpha0);
                            InputField.text = value.ToString();
                        }
                    }
                }
            }
        }
    }
}
