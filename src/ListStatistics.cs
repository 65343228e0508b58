using UnityEngine;

/// <summary>
/// One row of PopupStatistics: the localized name and the value.
/// </summary>
public class ListStatistics : MonoBehaviour
{
	public UILabel lb_name;
	public UILabel lb_value;

	public int ID { get; set; }

	public void SetData(int ID, string namekey, string value)
	{
		this.ID = ID;

		Defines.LocalizeLabel(lb_name, namekey);
		lb_value.text = value;
	}
}
