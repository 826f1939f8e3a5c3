/*
 * Keeps a persisted, numbered log of tab-separated text rows. Start reloads each stored row,
 * AddRecord appends one and bumps the stored count, and Share joins every row and passes the text
 * to HShare. Start must run before AddRecord or Share, since it creates the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tabulizer : MonoBehaviour
{
	public static List<PrefString> records;

	public static PrefInt recordsCount;

	private void Start()
	{
		Tabulizer.records = new List<PrefString>();
		Tabulizer.recordsCount = new PrefInt("recordsCount", Pref.MergeType.Greater, 0, true, string.Empty);
		for (int i = 0; i < Tabulizer.recordsCount.content; i++)
		{
			Tabulizer.records.Add(new PrefString("records_" + i, Pref.MergeType.Local, "empty", true, string.Empty));
		}
	}

	public static void AddRecord(params object[] list)
	{
		// The new entry lands at index recordsCount, relying on the list holding that many rows;
		// for example, count 2 with ("a", 5) stores "2\ta\t5\t\n".
		Tabulizer.records.Add(new PrefString("records_" + Tabulizer.recordsCount.content, Pref.MergeType.Local, "empty", true, string.Empty));
		string text = Tabulizer.recordsCount.content + "\t";
		for (int i = 0; i < list.Length; i++)
		{
			text = text + list[i].ToString() + "\t";
		}
		text += "\n";
		Tabulizer.records[Tabulizer.recordsCount.content].SetValue(text, false);
		Tabulizer.recordsCount.Add(1);
	}

	public void Share()
	{
		string text = string.Empty;
		for (int i = 0; i < Tabulizer.recordsCount.content; i++)
		{
			text += Tabulizer.records[i].content;
		}
		HShare.ShareA(text);
	}
}
