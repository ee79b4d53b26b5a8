using System.Collections.Generic;
using com.calnero.managers.exchangeManager;

namespace com.calnero.core.objective
{
    /// <summary>
    /// Definition of one task of a quest, read with the quest collection. Type is the task class
    /// (a TaskTypes value, or a TaskType constant), Price the stars it costs, Order its place among
    /// the quest's tasks counted from 0.
    /// </summary>
    public class Task
    {
        public int Id { get; set; }
        public int Order { get; set; }
        public int Type { get; set; }
        public int? Price { get; set; }
        public string Description { get; set; }
        public List<ExchangeData> Rewards { get; set; } = new List<ExchangeData>();
        public List<TaskParameter> TaskParameters { get; set; } = new List<TaskParameter>();
    }
}
