/*
 * Float counterpart of the long number label, with the same redraw, tween and inspector-sync flow.
 * Values interpolate with Mathf.Lerp, and isStartZero can make each tween count up from zero
 * instead of from the number currently shown.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class NumberUI : MonoBehaviour {
	public enum Align{
		LEFT,
		CENTER,
		RIGHT
	}
	
	public enum Format{
		None,
		Comma,
		Fixed,
		Pecentage
	}

	public System.Action Finished;
	
	public string frontText = string.Empty;
	public string backText = string.Empty;
	
	UILabel label;
	float startnum;
	float time;
	float step;
	float curnum;
	float _value;
	
	Align curAlign;
	Format curFormat = Format.None;
	
	public float testNumber;
	public Align align;
	public Format format = Format.None;

	public bool isStartZero = false;

	public NumberChange animate;
	
	void Awake()
	{
		label=GetComponent<UILabel>();
	}
	
	public UILabel _label
	{
		get{
			return label;
		}
	}
	
	public void Initialize()
	{
		holdvalue = 0;
	}
	
	public float value
	{
		set{
			_value = value;
			
			testNumber = value;
			ChangeView();
		}
		get{
			return _value;
		}
	}
	
	public float holdvalue
	{
		set{
			_value = value;
			testNumber = value;
			
			curnum = value;
			startnum = value;
			
			CheckOption();
		}
	}
	
	void ChangeView()
	{
		CheckOption ();
		
		if (animate.isChange) {
			if (animate.time == 0) {
				animate.time = 1;
			}
			SetTween ();
		} else {
			curnum = value;
			UpdateView ();
		}
	}
	
	void SetTween()
	{
		time = 0.0f;
		step = 0.0f;

		// With isStartZero set, a tween always starts at 0, even if the label already shows a
		// number. Otherwise it continues from the displayed curnum, so an interrupted tween
		// resumes from where it stopped.
		if (isStartZero == false) {
			startnum = curnum;
		} else {
			startnum = 0;
		}
	}
	
	void Update()
	{
		if (animate.isChange) {
			if(step<1.0f)
			{
				time += Time.deltaTime;

				step = time / animate.time;
				if(step >= 1){
					step = 1;
					if(Finished!=null){
						Finished();
					}
				}
				// Mathf.Lerp clamps step to the range 0 to 1. With start 0, target 50 and a 1 s
				// duration, the label shows 10 after 0.2 s.
				ChangeNumber (Mathf.Lerp(startnum,value,step));
			}
		}
	}
	
	void ChangeNumber(float num)
	{
		curnum = num;
		UpdateView ();
	}
	
	void UpdateView()
	{
		if (label == null) {
			return;
		}
		
		label.text = frontText;
		
		switch (curFormat) {
		case Format.None:
			// The cast truncates toward zero, so 3.7 shows as 3 and -3.7 as -3.
			label.text += ((int)curnum).ToString ();
			break;
		case Format.Comma:
			label.text += string.Format("{0:#,##0}", curnum);
			break;
		case Format.Fixed:
			// Two decimals, so 3.14159 shows as 3.14.
			label.text += string.Format("{0:F2}", curnum);				
			break;
		case Format.Pecentage:
			// The percent format multiplies by 100, so 0.25 shows as 25%.
			label.text += string.Format("{0:0%}",curnum);
			break;
		}

		label.text += backText;

		switch (curAlign) {
		case Align.LEFT:
			label.pivot = UIWidget.Pivot.Left;
			break;
		case Align.CENTER:
			label.pivot = UIWidget.Pivot.Center;
			break;
		case Align.RIGHT:
			label.pivot = UIWidget.Pivot.Right;
			break;
		}
	}
	
	void CheckOption()
	{
		if (curAlign != align) {
			curAlign = align;
			UpdateView ();
		}
		if (curFormat != format) {
			curFormat = format;
			UpdateView ();
		}
		if (testNumber != value) {
			value = testNumber;
		}
	}
}
