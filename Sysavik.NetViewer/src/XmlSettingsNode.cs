/*
 * Holds four string settings and hands them to XML helper calls. The setters turn null into an
 * empty string, so the getters never return null. SaveState first gets an element from xe through
 * XmlHelper.lgo, then runs ReadFromXml on that element, which passes each value to XmlHelper.lgp
 * in a fixed order.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal sealed class XmlSettingsNode : XmlReadable
{
	private string firstValue;

	private string secondValue;

	private string thirdValue;

	private string fourthValue;

	/// <summary>
	/// Starting every field empty keeps the non-null rule in place before any setter runs.
	/// </summary>
	public XmlSettingsNode()
	{
		firstValue = string.Empty;
		secondValue = string.Empty;
		thirdValue = string.Empty;
		fourthValue = string.Empty;
	}

	public string GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(string s)
	{
		firstValue = s ?? string.Empty;
	}

	public string GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(string s)
	{
		secondValue = s ?? string.Empty;
	}

	public string GetThirdValue()
	{
		return thirdValue;
	}

	public void SetThirdValue(string s)
	{
		thirdValue = s ?? string.Empty;
	}

	public string GetFourthValue()
	{
		return fourthValue;
	}

	public void SetFourthValue(string s)
	{
		fourthValue = s ?? string.Empty;
	}

	public void SaveState(XmlElement xe)
	{
		// ReadFromXml receives the element returned here, not xe itself; its key comes from
		// StringTable.hex.
		XmlElement xml = XmlHelper.lgo(xe, StringTable.hex(-1536175446));
		ReadFromXml(xml);
	}

	protected override void ReadFromXml(XmlElement xe)
	{
		// Values flow out of the getters into the lgp calls, each paired with an empty-string
		// default and its own key.
		XmlHelper.lgp(xe, StringTable.hex(-1536172437), GetFirstValue(), string.Empty);
		XmlHelper.lgp(xe, StringTable.hex(-1536172417), GetSecondValue(), string.Empty);
		XmlHelper.lgp(xe, StringTable.hex(-1536178098), GetThirdValue(), string.Empty);
		XmlHelper.lgp(xe, StringTable.hex(-1536172130), GetFourthValue(), string.Empty);
	}
}
