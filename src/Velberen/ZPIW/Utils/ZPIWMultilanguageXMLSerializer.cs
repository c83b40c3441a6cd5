/*
 * Defines three independent XML shapes for localisation data. A <LocaleStrings> file holds one
 * <Locale> per code with id/text strings; a <Locale> file holds strings that carry per-language
 * texts; a <LocalizationFont> file lists fonts per language. Every value stays a raw attribute
 * string.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

namespace Velberen.ZPIW.Utils
{
    [XmlRoot("LocaleStrings")]
    public class MultilanguageRawData
    {
        [XmlElement("Locale")]
        public Locale[] m_locales;
    }

    /// <summary>
    /// Applies only when &lt;Locale&gt; is the document root. A &lt;Locale&gt; nested inside
    /// &lt;LocaleStrings&gt; is read as Locale instead, whose &lt;String&gt; children have id and
    /// text rather than per-language attributes.
    /// </summary>
    [XmlRoot("Locale")]
    public class LocalizationRawData
    {
        [XmlElement("String")]
        public ZPIWLocalizationString[] m_localizationString;
    }

    [XmlRoot("LocalizationFont")]
    public class LocalizationFontRawData
    {
        [XmlElement("Font")]
        public ZPIWLocalizationFont[] m_localizationFonts;
    }

    public class Locale
    {
        [XmlAttribute("code")]
        public string m_code;
        [XmlElement("String")]
        public ZPIWString[] m_strings;
    }

    public class ZPIWString
    {
        [XmlAttribute("id")]
        public string m_id;

        [XmlAttribute("text")]
        public string m_text;
    }

    public class ZPIWLocalizationString
    {
        [XmlAttribute("id")]
        public string m_id;
        [XmlAttribute("japaneseText")]
        public string m_japaneseText;

        [XmlAttribute("koreanText")]
        public string m_koreanText;

        /// <summary>
        /// The XML attribute is chineseText, although the field is named m_chineseSimpleText.
        /// </summary>
        [XmlAttribute("chineseText")]
        public string m_chineseSimpleText;

        [XmlAttribute("traditionalChineseText")]
        public string m_chineseTraditionalText;
    }

    public class ZPIWLocalizationFont
    {
        [XmlAttribute("language")]
        public string m_language;
        [XmlAttribute("cinematicFont")]
        public string m_cinematicFont;

        [XmlAttribute("eventFont")]
        public string m_eventFont;

        [XmlAttribute("UiFont")]
        public string m_uiFont;
    }


    public class MultilanguageXMLSerializer
    {
        public MultilanguageXMLSerializer()
        {

        }
    }
}
