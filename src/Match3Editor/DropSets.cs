/*
 * Collects the child DropSetMenu rows at Start and keeps them in step with a DropSet. Refresh
 * writes the set's types and weights into the rows by index. GetDropSet reads the rows back into a
 * new DropSet. CalculateRealValues turns the weights into whole percentages.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3;

namespace Match3Editor
{
    public class DropSets : MonoBehaviour
    {
        private List<DropSetMenu> _dropSets;
        [SerializeField] private DropSet DropSet;

        void Start()
        {
            _dropSets = new List<DropSetMenu>(GetComponentsInChildren<DropSetMenu>());

            Refresh();
        }

        public void CalculateRealValues()
        {
            var total = 0;
            _dropSets.ForEach(d => { total += d.GetValue(); });
            // When every weight is zero, the previous percentages stay as they are and no division
            // by zero occurs.
            if (total == 0)
            {
                return;
            }
            // Integer division truncates: weights 1, 1, 1 give 33 each, so the shown percentages
            // can add up to less than 100.
            _dropSets.ForEach(d => { d.SetRealText((d.GetValue() * 100) / total); });
        }
        
        public DropSet GetDropSet()
        {
            var set = new DropSet();
            foreach (var set1 in _dropSets)
            {
                set.dropTypes.Add(set1.GetDropType());
                set.dropProbabilities.Add(set1.GetValue());
            }

            return set;
        }

        public void Refresh()
        {
            // Rows pair with the set's lists by child order, so both lists need at least as many
            // entries as there are rows.
            for (int i = 0; i < _dropSets.Count; i++)
            {
                _dropSets[i].SetValues(DropSet.dropTypes[i], DropSet.dropProbabilities[i]);
            }

            CalculateRealValues();
        }

        public void SetDropSet(DropSet dropSet)
        {
            DropSet = dropSet;
            Refresh();
        }
    }
}
