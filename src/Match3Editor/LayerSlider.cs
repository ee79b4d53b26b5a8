using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    /// <summary>
    /// Links a UI slider to one board layer's transparency. Each slider value is divided by the
    /// slider's maximum and passed to the board as an alpha, so 5 with a maximum of 10 gives 0.5.
    /// </summary>
    public class LayerSlider : MonoBehaviour
    {
        [SerializeField] private Slider Slider;
        [SerializeField] private Layer Layer; 
        private Board _board;
        // Start is called before the first frame update
        void Start()
        {
            _board = ServiceLocator.Instance.Board;
            Slider.onValueChanged.AddListener(ValueChanged);
        }

        public void ValueChanged(float value)
        {
            value /= Slider.maxValue;
            _board.SetLayerImageAlpha(Layer, value);
        }
    }
}
