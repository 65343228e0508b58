/*
 * Carries one notice's type, message and optional Yes and No callbacks.
 */
using UnityEngine;
using System;

/// <summary>
/// 공지 정보
/// </summary>
public class NoticeInfo {
	public NoticePopup.TYPE type
	{
		get;set;
	}
	public string msg
	{
		get;set;
	}
	
	public Action YesFunction;
	public Action NoFunction;
}
