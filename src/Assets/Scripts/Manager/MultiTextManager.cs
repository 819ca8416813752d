/*
 * Builds a static key-to-text table for one screen section from a language-specific text resource
 * and answers lookups from it. The language is read from a PlayerPrefs key and defaults to
 * Japanese. The file is read line by line: a bracketed line opens a section, and key:=value lines
 * are stored only while the open section is the requested one or, unless disabled, Common.
 * "##BR##" in a value becomes a line break. Each Init clears the table first, so only the last
 * section loaded (plus Common) can be looked up, and Init must run before GetText.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

public class MultiTextManager : MonoBehaviour
{

	private static Dictionary<string, string> Translation = new Dictionary<string, string>();
	private static string CommonSectionName = "Common";

	public static void Init (string section, bool includeCommonSectionFlag = true)
	{
		string language;
		if (PlayerPrefs.HasKey ("key.dpc.language")) {
			language = PlayerPrefs.GetString ("key.dpc.language");
		} else {
			language = "Japanese";
		}

		string textFileName;
		//言語切り替え
		if (language.Equals ("Japanese")) {
			textFileName = "Text/message_JA";
		} else if (language.Equals ("English")) {
			textFileName = "Text/message_EN";
		} else {
			// A stored language other than the two handled here throws before the existing table
			// is cleared.
			throw new DPCLogicalException ("Supecified lang is not defined.");
		}

		Translation.Clear ();
		TextAsset textObj = (TextAsset)Resources.Load (textFileName, typeof(TextAsset));
		StringReader sr = new StringReader (textObj.text);
		bool sectionMatchFlag = false;
		Regex sectionRegex = new Regex ("^\\[(?<sname>.*)\\]$");
		Regex msgRegex = new Regex ("^(?<key>.*)\\:=(?<value>.*)$");
		while (sr.Peek () > -1) {
			string line = sr.ReadLine ().Trim ();

			MatchCollection sectionMatches = sectionRegex.Matches (line);
			if (sectionMatches.Count == 1) {
				//セクション名
				foreach (Match match in sectionMatches) {
					//Commonセクションは常に取得する
					if (includeCommonSectionFlag && MultiTextManager.CommonSectionName.Equals (match.Groups ["sname"].ToString ())) {
						//セクションマッチ
						sectionMatchFlag = true;
					} else if (section.Trim ().Equals (match.Groups ["sname"].ToString ())) {
						//セクションマッチ
						sectionMatchFlag = true;
					} else {
						//セクションアンマッチ
						sectionMatchFlag = false;
					}
				}
			} else if (sectionMatchFlag) {
				//メッセージ定義
				MatchCollection msgMatches = msgRegex.Matches (line);
				if (msgMatches.Count == 1) {
					foreach (Match match in msgMatches) {
						string value = match.Groups ["value"].ToString ().Replace ("##BR##", "\n");
						// Dictionary.Add throws on a duplicate key, so the same key defined twice
						// across the selected sections stops loading partway.
						Translation.Add (match.Groups ["key"].ToString (), value);
					}
				}
			}
		}

		sr.Close ();
	}

	public static string GetText (string key)
	{
		if (Translation.ContainsKey (key)) {
			return Translation [key];
		} else {
			// A missing key throws instead of returning a fallback string.
			throw new DPCLogicalException (string.Format ("Translation text is not defined. key = [{0}]", key));
		}
	}
}
