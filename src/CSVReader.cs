/*
 * Loads a CSV TextAsset from Resources and turns it into a map from each row's first cell to a map
 * of header name to cell text. Split does the parsing with quote handling, and ReadForDictionary
 * builds the maps, taking the first parsed row as the header.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Resources의 CSV(TextAsset)를 읽어서 첫번째 열을 키로 하는 행 목록으로 반환
/// </summary>
public class CSVReader {
	/// <summary>
	/// 행 키(첫번째 열) -> (열 이름 -> 값). 파일이 없으면 null
	/// </summary>
	public static Dictionary<string, Dictionary<string, object>> ReadForDictionary(string path)
	{
		TextAsset data = Resources.Load<TextAsset> (path);
		if (data == null)
			return null;

		// The byte order mark is trimmed first so the first header name doesn't carry it.
		List<List<string>> lines = Split (data.text.TrimStart ('\uFEFF'));
		Dictionary<string, Dictionary<string, object>> list = new Dictionary<string, Dictionary<string, object>> ();
		if (lines.Count == 0)
			return list;

		List<string> header = lines [0];
		for (int i = 1; i < lines.Count; i++) {
			List<string> line = lines [i];
			// Rows with an empty first cell, such as blank lines, are skipped; a later row with
			// the same key replaces the earlier one.
			if (string.IsNullOrEmpty (line [0]))
				continue;

			Dictionary<string, object> entry = new Dictionary<string, object> ();
			for (int j = 0; j < header.Count; j++) {
				// Short rows get empty strings for their missing columns, and cells past the
				// header are dropped: with header a,b,c the row x,1 gives c = "".
				entry [header [j]] = j < line.Count ? line [j] : string.Empty;
			}
			list [line [0]] = entry;
		}
		return list;
	}

	/// <summary>
	/// 줄과 칸으로 나눔 ("..." 안의 쉼표, 줄바꿈, "" 허용)
	/// </summary>
	static List<List<string>> Split(string text)
	{
		List<List<string>> lines = new List<List<string>> ();
		List<string> line = new List<string> ();
		StringBuilder cell = new StringBuilder ();
		bool quoted = false;

		for (int i = 0; i < text.Length; i++) {
			char c = text [i];
			if (quoted) {
				// Inside quotes a doubled quote adds one quote and skips the second; a single
				// quote ends the quoted part.
				if (c != '"')
					cell.Append (c);
				else if (i + 1 < text.Length && text [i + 1] == '"')
					cell.Append (text [++i]);
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',') {
				line.Add (cell.ToString ());
				cell.Length = 0;
			}
			else if (c == '\n') {
				line.Add (cell.ToString ());
				cell.Length = 0;
				lines.Add (line);
				line = new List<string> ();
			}
			else if (c != '\r')
				cell.Append (c);
		}
		// Keeps a last line that has no closing newline; a text ending in a newline adds no empty
		// row.
		if (cell.Length > 0 || line.Count > 0) {
			line.Add (cell.ToString ());
			lines.Add (line);
		}
		return lines;
	}
}
