/*
 * Holds one piece of text in ten languages and returns the version chosen by an integer language
 * index, where the index order matches the constructor's parameter order.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.XPath;

public class LocalizedString
{
	private string English;
	private string French;
	private string Portuguese;
	private string Russian;
	private string Spanish;
	private string Japanese;
	private string Dutch;
	private string German;
	private string Chinese;
	private string Korean;

	public LocalizedString (string Eng, string Fr, string Bra, string Ru, string Esp, string Jap, string Nl, string De, string Ch, string Ko)
	{
		English = Eng;
		French = Fr;
		Portuguese = Bra;
		Russian = Ru;
		Spanish = Esp;
		Japanese = Jap;
		Dutch = Nl;
		German = De;
		Chinese = Ch;
		Korean = Ko;
	}

	public string GetString (int LanguageIndex)
	{
		string Text = string.Empty;
		// Index 0 is English through 9 Korean; any other index, negative or above 9, matches no
		// case, so Text keeps its initial value.
		switch (LanguageIndex) {
		case 0:
			Text = English;
			break;
		case 1:
			Text = French;
			break;
		case 2:
			Text = Portuguese;
			break;
		case 3:
			Text = Russian;
			break;
		case 4:
			Text = Spanish;
			break;
		case 5:
			Text = Japanese;
			break;
		case 6:
			Text = Dutch;
			break;
		case 7:
			Text = German;
			break;
		case 8:
			Text = Chinese;
			break;
		case 9:
			Text = Korean;
			break;	
		}
		return Text;
	}
}
