/*
 * Holds the level's move limit, its booster activation move and its goal dropdowns, and keeps each
 * number in step with its input field. Typed values are parsed and clamped to 0..999, and SetLimit
 * and SetBoosterActivationMove write stored values back into the fields. GetTargets and SetTargets
 * move goals between the dropdowns and TargetData lists.
 */
using System.Collections.Generic;
using Match3;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Editor
{
    public class TargetArea : MonoBehaviour
    {
        [SerializeField]
        private int Limit = 15;
        [SerializeField]
        private InputField LimitInput;
        [SerializeField]
        private int BoosterActivationMove = 0;
        [SerializeField]
        private InputField BoosterActivationMoveInput;
        [SerializeField]
        private List<TargetDropdown> Dropdowns;

        /// <summary>
        /// Option entries per target type; each TargetDropdown builds its options from this list in
        /// its own Start.
        /// </summary>
        public List<TargetSpriteData> Sprites;

        /// <summary>
        /// Listeners are added before the text is written, so the serialized starting values also
        /// pass through the clamping handlers.
        /// </summary>
        private void Start()
        {
            LimitInput.onValueChanged.AddListener(LimitValueChanged);
            LimitInput.text = string.Empty + Limit;

            BoosterActivationMoveInput.onValueChanged.AddListener(BoosterActivationMoveValueChanged);
            BoosterActivationMoveInput.text = string.Empty + BoosterActivationMove;
        }

        public int GetLimit()
        {
            return Limit;
        }

        public void SetLimit(int limit)
        {
            Limit = limit;
            LimitInput.text = string.Empty + Limit;
        }

        /// <summary>
        /// Skips dropdowns whose type is None or whose goal is 0.
        /// </summary>
        public List<TargetData> GetTargets()
        {
            List<TargetData> targets = new List<TargetData>();

            foreach (TargetDropdown item in Dropdowns)
            {
                if (item.GetData().type != TargetType.None && item.GetData().goal > 0)
                {
                    targets.Add(item.GetData());
                }
            }

            return targets;
        }

        /// <summary>
        /// Resets every dropdown to a default TargetData, then fills them in order. Targets must
        /// not outnumber the dropdowns, or Dropdowns[i] throws.
        /// </summary>
        public void SetTargets(List<TargetData> targets)
        {
            foreach (TargetDropdown item in Dropdowns)
            {
                item.SetData(new TargetData());
            }

            for (int i = 0; i < targets.Count; i++)
            {
                Dropdowns[i].SetData(targets[i]);
            }
        }

        /// <summary>
        /// Reads the field rather than the argument. Unparsable text becomes 0, and 1500 is clamped
        /// to 999 and written back.
        /// </summary>
        private void LimitValueChanged(string text)
        {
            int output;
            int.TryParse(LimitInput.text, out output);
            output = Mathf.Clamp(output, 0, 999);
            Limit = output;
            LimitInput.text = string.Empty + output;
        }

        private void BoosterActivationMoveValueChanged(string text)
        {
            int output;
            int.TryParse(BoosterActivationMoveInput.text, out output);
            output = Mathf.Clamp(output, 0, 999);
            BoosterActivationMove = output;
            BoosterActivationMoveInput.text = string.Empty + output;
        }

        public int GetBoosterActivationMove()
        {
            return BoosterActivationMove;
        }

        public void SetBoosterActivationMove(int boosterActivationMove)
        {
            BoosterActivationMove = boosterActivationMove;
            BoosterActivationMoveInput.text = string.Empty + BoosterActivationMove;
        }
    }
}
