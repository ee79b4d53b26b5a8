using UnityEngine;

/// <summary>
/// Names of the table and chair templates, kept as serialized strings.
/// </summary>
[System.Serializable]
public class TableData
{
	public string TableTemplateName;
	public string ChairTemplateName;
}
