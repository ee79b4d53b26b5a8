using System.Collections.Generic;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// A developer cheat of the cheat menu. Prepare fills argumentDictionary with the arguments the
    /// menu lets one edit (see CheatArgumentHelper); ApplyCheat runs the cheat with them.
    /// </summary>
    public abstract class BaseCheat
    {
        public Dictionary<string, object> argumentDictionary { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The class name without its "Cheat" prefix, e.g. "Scores" for CheatScores.
        /// </summary>
        public string GetCheatName()
        {
            var name = GetType().Name;
            return name.StartsWith("Cheat") && name.Length > 5 ? name.Substring(5) : name;
        }

        /// <summary>
        /// Sets the arguments and their defaults before the cheat is shown; a cheat that takes none
        /// keeps this, which leaves the dictionary empty.
        /// </summary>
        public virtual void Prepare()
        {
            argumentDictionary.Clear();
        }

        public abstract void ApplyCheat();
    }
}
