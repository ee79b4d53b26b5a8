/*
 * Extension methods that store and read typed cheat arguments in a BaseCheat's argumentDictionary.
 * Each argument type has its own key prefix, so one key name can hold values of several types
 * without colliding. For example, SetIntArgument("X", 5) writes under "int_X", while
 * SetBoolArgument("X", true) writes under "bool_X". Setters replace any existing entry with a new
 * argument object. Getters cast the stored entry, and if it is not of the expected type they log
 * an error and return null. Cheats call the setters in Prepare and the getters in ApplyCheat.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers.cheatManager;

public static class CheatArgumentHelper
{
    /// <summary>
    /// Each prefix ends in an underscore, which the button view relies on when it strips everything
    /// up to the first underscore from a key.
    /// </summary>
    public const string PrefixInfo = "info_";

    public const string PrefixInt = "int_";

    public const string PrefixFloat = "float_";

    public const string PrefixString = "string_";

    public const string PrefixBool = "bool_";

    public const string PrefixButton = "button_";

    public const string PrefixDropdown = "dropdown_";

    #region Int
    public static void SetIntArgument(this BaseCheat self, string key, int value)
    {
        // Indexer assignment replaces any argument already stored under the same key, so setting
        // it again resets the value.
        self.argumentDictionary[PrefixInt + key] = new CheatArgumentInt
        {
            Key = key,
            Value = value
        };
    }

    public static int? GetIntArgument(this BaseCheat self, string key)
    {
        // The as cast yields null rather than throwing when the entry holds another argument type.
        var data = self.argumentDictionary[PrefixInt + key] as CheatArgumentInt;
        if (data == null)
        {
            UnityEngine.Debug.LogError("Invalid type");
            return null;
        }

        return data.Value;
    }
    #endregion

    #region Float
    public static void SetFloatArgument(this BaseCheat self, string key, float value)
    {
        self.argumentDictionary[PrefixFloat + key] = new CheatArgumentFloat
        {
            Key = key,
            Value = value
        };
    }

    public static float? GetFloatArgument(this BaseCheat self, string key)
    {
        var data = self.argumentDictionary[PrefixFloat + key] as CheatArgumentFloat;
        if (data == null)
        {
            UnityEngine.Debug.LogError("Invalid type");
            return null;
        }

        return data.Value;
    }
    #endregion

    #region String
    public static void SetStringArgument(this BaseCheat self, string key, string value)
    {
        self.argumentDictionary[PrefixString + key] = new CheatArgumentString
        {
            Key = key,
            Value = value
        };
    }

    public static string GetStringArgument(this BaseCheat self, string key)
    {
        var data = self.argumentDictionary[PrefixString + key] as CheatArgumentString;
        if (data == null)
        {
            UnityEngine.Debug.LogError("Invalid type");
            return null;
        }

        return data.Value;
    }
    #endregion

    #region Bool
    public static void SetBoolArgument(this BaseCheat self, string key, bool value)
    {
        self.argumentDictionary[PrefixBool + key] = new CheatArgumentBool
        {
            Key = key,
            Value = value
        };
    }

    public static bool? GetBoolArgument(this BaseCheat self, string key)
    {
        var data = self.argumentDictionary[PrefixBool + key] as CheatArgumentBool;
        if (data == null)
        {
            UnityEngine.Debug.LogError("Invalid type");
            return null;
        }

        return data.Value;
    }
    #endregion

    #region InfoText
    /// <summary>
    /// Info arguments have no getter; they exist only to be displayed.
    /// </summary>
    public static void SetInfo(this BaseCheat self, string key, string value)
    {
        self.argumentDictionary[PrefixInfo + key] = new CheatArgumentInfo
        {
            Key = key,
            Value = value
        };
    }
    #endregion

    #region Dropdown
    /// <summary>
    /// defaultValue is the option index selected when the dropdown view is first bound.
    /// </summary>
    public static void SetDropdownArgument(this BaseCheat self, string key, List<string> options, int defaultValue = 0)
    {
        self.argumentDictionary[PrefixDropdown + key] = new CheatArgumentDropdown
        {
            Key = key,
            Options = options,
            Default = defaultValue
        };
    }

    /// <summary>
    /// Returns the selected option's text through the argument object, not its index.
    /// </summary>
    public static string GetDropdownArgument(this BaseCheat self, string key)
    {
        var data = self.argumentDictionary[PrefixDropdown + key] as CheatArgumentDropdown;
        if (data == null)
        {
            UnityEngine.Debug.LogError("Invalid type");
            return null;
        }

        return data.GetSelected();
    }
    #endregion

    #region Action
    /// <summary>
    /// Button arguments have no getter; the view invokes the callback when the button is clicked.
    /// </summary>
    public static void SetButtonArgument(this BaseCheat self, string key, Action callback)
    {
        self.argumentDictionary[PrefixButton + key] = new CheatArgumentButton
        {
            Key = key,
            Callback = callback
        };
    }
    #endregion
}
