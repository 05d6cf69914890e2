/*
 * Static helpers for a feed reader. They look up localized text, fetch a page over HTTP as a
 * string, and parse feed dates with a fallback for zone abbreviations. They also build XML, OPML
 * and HTML strings for channels, items, podcast shows and channel links, fit text to a drawing
 * width, format download progress, hash strings to MD5 hex, and keep Today-screen data in the
 * registry. The XML writers URL-encode addresses and write dates as UTC RFC1123 text, which
 * DecodeStoredUrl and ParseDateTime turn back into values. Item serialization moves each
 * description into its own file, which the HTML renderer reads back through DesFileName.
 * Today-screen values live under one registry key: EnableTodayScreen creates it, SetTodayData
 * writes only after it exists, and every read goes through GetTodayRegiValue.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using OpenNETCF.Win32;
using System.Resources;
using System.Globalization;
using SmartRss.PodCast;
using System.Drawing;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Web;

namespace SmartRss
{
    /// <summary>
    /// Every member except the empty constructor is static, so callers use the class without
    /// creating an instance.
    /// </summary>
    public class Helper
    {
        public Helper()
        {
        }

        /// <summary>
        /// The localized text of the key, or the given English text when there is none.
        /// </summary>
        public static string GetText(string key, string text)
        {
            // The fallback is returned only when the lookup throws; any value the lookup returns,
            // null included, replaces the English text.
            try
            {
                text = CF.Localization.ResourceManager.Instance.GetString(key);
            }
            catch { }

            return text;
        }

        public static string GetProductName()
        {
            string name = "SmartRss";
            // The literal name stays in place only when the resource lookup throws.
            try
            {
                name = CF.Localization.ResourceManager.Instance.GetString("mainFrm_mainFrm");
            }
            catch { }

            return name;
        }
        //how to get html from url
        public static string GetHTMLFromUrl(string url)
        {
            Stream receiveStream = null;
            HttpWebRequest request = null;
            HttpWebResponse response = null;

            // The request waits at most 20 seconds, and KeepAlive is off so no connection stays
            // pooled after the finally block aborts the request.
            try
            {
                string html;
                request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 20000;
                request.KeepAlive = false;

                response = (HttpWebResponse)request.GetResponse();

                receiveStream = response.GetResponseStream();
                // The charset the server declares is used; without one the text is read as
                // Windows-1252.
                Encoding encoding = Encoding.GetEncoding(1252);
                // For example, a Content-Type of "text/html; charset=utf-8" makes CharacterSet
                // give "utf-8". The lowercase copy lets "Charset=" match as well.
                if (response.ContentType != null && response.ContentType.ToLower().IndexOf("charset=") != -1)
                    encoding = Encoding.GetEncoding(response.CharacterSet);
                StreamReader readStream = new StreamReader(receiveStream, encoding);
                // The whole body is read into memory before the method returns it.
                html = readStream.ReadToEnd();

                return html;
            }
            catch (WebException e)
            {
                // An HTTP error such as 404 arrives as a WebException that still carries the
                // response. Its status code becomes the message, and that response is closed here
                // because the finally block closes only the normal response.
                HttpWebResponse hp = e.Response as HttpWebResponse;
                if (hp != null)
                {
                    string errMsg = "Http error - " + hp.StatusCode.ToString();
                    hp.Close();
                    throw new SmartRssException(errMsg);
                }
                else throw new SmartRssException(e.Message);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // This runs on success and on failure alike; each object is checked because an
                // exception can come before it is assigned.
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
                if (receiveStream != null)
                    receiveStream.Close();
            }
        }

        /// <summary>
        /// A stored address was URL-encoded as a whole and so holds no "://"; it is decoded once.
        /// Any other address is returned as it is.
        /// </summary>
        public static string DecodeStoredUrl(string url)
        {
            return (url.IndexOf("://") == -1) ? HttpUtility.UrlDecode(url) : url;
        }

        /// <summary>
        /// Three parse attempts are made in turn, and every failure ends in DateTime.MinValue
        /// rather than an exception. Rss20ItemToHtmlString treats MinValue as no date and leaves
        /// the date line out.
        /// </summary>
        public static DateTime ParseDateTime(string dateTime)
        {
            CultureInfo provider = CultureInfo.InvariantCulture;
            try
            {
                // The general parse with the invariant culture takes most common forms, including
                // the UTC "R" text the serializers write.
                return DateTime.Parse(dateTime, provider,
                   DateTimeStyles.AllowWhiteSpaces);
            }
            catch (FormatException)
            {
                try
                {
                    // The second attempt accepts exactly the sortable form or the RFC1123 form
                    // ending in the literal GMT.
                    return DateTime.ParseExact(dateTime,
                        new string[] { 
                            provider.DateTimeFormat.SortableDateTimePattern,
                            provider.DateTimeFormat.RFC1123Pattern }, 
                        provider, 
                        DateTimeStyles.AllowWhiteSpaces);
                    
                }
                catch(FormatException)
                {
                    // The RFC1123 pattern has its quoted GMT swapped for the zzz offset specifier,
                    // so that a numeric offset can stand where GMT stood.
                    string pattern = provider.DateTimeFormat.RFC1123Pattern.Replace("'GMT'", "zzz");
                    // The zone is the whole last word, so "CAST" is not taken for "AST".
                    foreach (string[] str in TimeZones)
                    {
                        // For example, "Tue, 10 Jun 2003 04:00:00 EST" ends with " EST". The
                        // abbreviation is cut off and the space is kept, giving "Tue, 10 Jun 2003
                        // 04:00:00 -0500". The first matching row wins.
                        if (dateTime.EndsWith(" " + str[0]))
                        {
                            dateTime = string.Format("{0}{1}",
                                dateTime.Substring(0, dateTime.Length - str[0].Length),
                                str[1]);
                            break;
                        }
                    }
                    try
                    {
                        return DateTime.ParseExact(dateTime, pattern, provider, DateTimeStyles.AllowWhiteSpaces);
                    }
                    catch(FormatException)
                    {
                        // A string whose last word is not in the table, or that still fails the
                        // pattern, ends here.
                        return DateTime.MinValue;
                    }
                    
                }
            }
        }
        /// <summary>
        /// Each row holds an abbreviation, a signed hhmm offset and a description. ParseDateTime
        /// reads only the first two columns, and matches the abbreviation only as the last
        /// space-separated word of the date.
        /// </summary>
        public static string[][] TimeZones = new string[][] 
        {
            new string[]{"ACDT", "+1030", "Australian Central Daylight"},
            new string[]{"ACST", "+0930", "Australian Central Standard"},
			new string[]{"ADT", "-0300", "(US) Atlantic Daylight"},
			new string[]{"AEDT", "+1100", "Australian East Daylight"},
			new string[]{"AEST", "+1000", "Australian East Standard"},
			new string[]{"AHDT", "-0900", "AHDT"},
			new string[]{"AHST", "-1000", "AHST"},
			new string[]{"AST", "-0400", "(US) Atlantic Standard"},
			new string[]{"AT", "-0200", "Azores"},
			new string[]{"AWDT", "+0900", "Australian West Daylight"},
			new string[]{"AWST", "+0800", "Australian West Standard"},
			new string[]{"BAT", "+0300", "Bhagdad"},
			new string[]{"BDST", "+0200", "British Double Summer"},
			new string[]{"BET", "-1100", "Bering Standard"},
			new string[]{"BST", "-0300", "Brazil Standard"},
			new string[]{"BT", "+0300", "Baghdad"},
			new string[]{"BZT2", "-0300", "Brazil Zone 2"},
			new string[]{"CADT", "+1030", "Central Australian Daylight"},
			new string[]{"CAST", "+0930", "Central Australian Standard"},
			new string[]{"CAT", "-1000", "Central Alaska"},
			new string[]{"CCT", "+0800", "China Coast"},
			new string[]{"CDT", "-0500", "(US) Central Daylight"},
			new string[]{"CED", "+0200", "Central European Daylight"},
			new string[]{"CET", "+0100", "Central European"},
			new string[]{"CST", "-0600", "(US) Central Standard"},
			new string[]{"EAST", "+1000", "Eastern Australian Standard"},
			new string[]{"EDT", "-0400", "(US) Eastern Daylight"},
			new string[]{"EED", "+0300", "Eastern European Daylight"},
			new string[]{"EET", "+0200", "Eastern Europe"},
			new string[]{"EEST", "+0300", "Eastern Europe Summer"},
			new string[]{"EST", "-0500", "(US) Eastern Standard"},
			new string[]{"FST", "+0200", "French Summer"},
			new string[]{"FWT", "+0100", "French Winter"},
			new string[]{"GMT", "-0000", "Greenwich Mean"},
			new string[]{"GST", "+1000", "Guam Standard"},
			new string[]{"HDT", "-0900", "Hawaii Daylight"},
			new string[]{"HST", "-1000", "Hawaii Standard"},
			new string[]{"IDLE", "+1200", "Internation Date Line East"},
			new string[]{"IDLW", "-1200", "Internation Date Line West"},
			new string[]{"IST", "+0530", "Indian Standard"},
			new string[]{"IT", "+0330", "Iran"},
			new string[]{"JST", "+0900", "Japan Standard"},
			new string[]{"JT", "+0700", "Java"},
			new string[]{"MDT", "-0600", "(US) Mountain Daylight"},
			new string[]{"MED", "+0200", "Middle European Daylight"},
			new string[]{"MET", "+0100", "Middle European"},
			new string[]{"MEST", "+0200", "Middle European Summer"},
			new string[]{"MEWT", "+0100", "Middle European Winter"},
			new string[]{"MST", "-0700", "(US) Mountain Standard"},
			new string[]{"MT", "+0800", "Moluccas"},
			new string[]{"NDT", "-0230", "Newfoundland Daylight"},
			new string[]{"NFT", "-0330", "Newfoundland"},
			new string[]{"NT", "-1100", "Nome"},
			new string[]{"NST", "+0630", "North Sumatra"},
			new string[]{"NZ", "+1100", "New Zealand "},
			new string[]{"NZST", "+1200", "New Zealand Standard"},
			new string[]{"NZDT", "+1300", "New Zealand Daylight"},
			new string[]{"NZT", "+1200", "New Zealand"},
			new string[]{"PDT", "-0700", "(US) Pacific Daylight"},
			new string[]{"PST", "-0800", "(US) Pacific Standard"},
			new string[]{"ROK", "+0900", "Republic of Korea"},
			new string[]{"SAD", "+1000", "South Australia Daylight"},
			new string[]{"SAST", "+0900", "South Australia Standard"},
			new string[]{"SAT", "+0900", "South Australia Standard"},
			new string[]{"SDT", "+1000", "South Australia Daylight"},
			new string[]{"SST", "+0200", "Swedish Summer"},
			new string[]{"SWT", "+0100", "Swedish Winter"},
			new string[]{"USZ3", "+0400", "USSR Zone 3"},
			new string[]{"USZ4", "+0500", "USSR Zone 4"},
			new string[]{"USZ5", "+0600", "USSR Zone 5"},
			new string[]{"USZ6", "+0700", "USSR Zone 6"},
			new string[]{"UT", "-0000", "Universal Coordinated"},
			new string[]{"UTC", "-0000", "Universal Coordinated"},
			new string[]{"UZ10", "+1100", "USSR Zone 10"},
			new string[]{"WAT", "-0100", "West Africa"},
			new string[]{"WET", "-0000", "West European"},
			new string[]{"WST", "+0800", "West Australian Standard"},
			new string[]{"YDT", "-0800", "Yukon Daylight"},
			new string[]{"YST", "-0900", "Yukon Standard"},
			new string[]{"ZP4", "+0400", "USSR Zone 3"},
			new string[]{"ZP5", "+0500", "USSR Zone 4"},
			new string[]{"ZP6", "+0600", "USSR Zone 5"}
        };

        /// <summary>
        /// Each value goes into its own element. Text is HTML-encoded, the address is URL-encoded,
        /// and the state is written as its integer value.
        /// </summary>
        public static string PodcastShowToXmlString(PodcastShow show)
        {
            StringBuilder xmlStr = new StringBuilder(1024 * 4);

            xmlStr.Append("<podcastShow>");
            xmlStr.Append("<title>" + HttpUtility.HtmlEncode(show.Title) + "</title>");
            xmlStr.Append("<url>" + HttpUtility.UrlEncode(show.Url) + "</url>");
            xmlStr.Append("<length>" + show.Length.ToString() + "</length>");
            xmlStr.Append("<downloadedLength>" + show.DownloadedLength.ToString() + "</downloadedLength>");
            xmlStr.Append("<state>" + ((int)show.State).ToString() + "</state>");
            // The date is converted to UTC and written in the "R" form, which ParseDateTime can
            // read back.
            xmlStr.Append("<showDate>" + show.ShowDate.ToUniversalTime().ToString("R") + "</showDate>");
            xmlStr.Append("<errMsg>" + HttpUtility.HtmlEncode(show.ErrMsg) + "</errMsg>");
            xmlStr.Append("</podcastShow>");

            return xmlStr.ToString();
        }
        //xml helpers
        public static string Rss20ItemToXmlString(Rss20Item item, SmartRssConfig config, string itemFolder)
        {
            // Besides returning the XML, this changes the item: the first time it is serialized,
            // the description moves out to a file.
            StringBuilder xmlStr = new StringBuilder(1024 * 4);

            xmlStr.Append("<item>");
            xmlStr.Append("<title>" + HttpUtility.HtmlEncode(item.Title) + "</title>");
            xmlStr.Append("<link>" + HttpUtility.UrlEncode(item.Link) + "</link>");

            // An empty DesFileName means the description has not been stored yet. It is saved
            // under the item folder, and the returned file name is kept while the in-memory text
            // is cleared. Later calls find DesFileName set and neither save again nor repeat the
            // text.
            if (item.DesFileName == "")
            {
                item.DesFileName = SmartRssFile.SaveFile(config.SubDataPath, itemFolder, null, item.Description);
                item.Description = "";
            }

            // This comes after the save step, so an item that was just moved writes an empty
            // description element.
            xmlStr.Append("<description>" + HttpUtility.HtmlEncode(item.Description) + "</description>");
            xmlStr.Append("<author>" + HttpUtility.HtmlEncode(item.Author) + "</author>");
            xmlStr.Append("<guid>" + HttpUtility.UrlEncode(item.Guid) + "</guid>");
            xmlStr.Append("<pubDate>" + item.PubDate.ToUniversalTime().ToString("R") + "</pubDate>");
            if (item.Enclosure != null)
            {
                // The enclosure address is URL-encoded like the other links, but the MIME type is
                // written into the attribute as it is.
                xmlStr.Append("<enclosure url=\"" +
                    HttpUtility.UrlEncode(item.Enclosure.Url) + "\" length=\"" +
                    item.Enclosure.Length.ToString() + "\" type=\"" +
                    item.Enclosure.Type + "\" />");
            }
            // The file name is written unencoded; Rss20ItemToHtmlString later uses it to read the
            // description back.
            xmlStr.Append("<desFileName>" + item.DesFileName + "</desFileName>");
            xmlStr.Append("<isRead>" + item.IsRead.ToString() + "</isRead>");
            xmlStr.Append("</item>");

            return xmlStr.ToString();
        }

        public static string Rss20ItemToHtmlString(Rss20Item item, 
            string defaultAuthor, 
            DateTime defaultDate, 
            SmartRssConfig config)
        {
            // Builds a complete HTML page for one item. The body text size comes from the
            // configured font size in points.
            StringBuilder html = new StringBuilder(1024 * 4);

            html.Append("<html>");
            html.Append("<head>");
            html.Append("<style type=\"text/css\">");
            html.Append(".BodyText {font-size:" + config.FontSize.ToString() + "pt;}");
            html.Append("</style>");
            html.Append("</head>");
            html.Append("<body>");
            html.Append("<span class=\"BodyText\">");

            // The title line appears only when the title is non-empty. The author line always
            // appears, using the given default author when the item has none.
            if (item.Title != "")
                html.Append("<b>" + HttpUtility.HtmlEncode(item.Title) + "</b><br>");

            if (item.Author != "")
                html.Append("<b>By " + HttpUtility.HtmlEncode(item.Author) + "</b><br>");
            else
			    html.Append("<b>By " + HttpUtility.HtmlEncode(defaultAuthor) + "</b><br>");
		
		    // The date is printed without a UTC conversion, and it is left out when parsing failed
		    // and gave MinValue.
		    if(item.PubDate != DateTime.MinValue)
			    html.Append("<b>" + item.PubDate.ToString("MMM dd yyyy HH:mm:ss") + "</b><br>");

            // A fixed notice paragraph with a link is placed ahead of the item text.
            html.Append("<br><a href='http://www.vendor.example'>This is a demo version of SmartRss, which only allows 5 items per channel and does not save configuration changes.</a><br><br>");

            // The description is read from the file that Rss20ItemToXmlString stored. It is
            // appended as stored, without encoding, so any markup in it renders.
            string desc = SmartRssFile.ReadFile(config.SubDataPath, item.DesFileName);

            html.Append(desc + "<br><br>");
            if (item.Enclosure != null)
            {
                // Here the enclosure address is HTML-encoded rather than URL-encoded, because it
                // becomes a clickable href and its visible text.
                html.Append("Enclosure: <a href=\"" + 
                    HttpUtility.HtmlEncode(item.Enclosure.Url) + 
                    "\">" + 
                    HttpUtility.HtmlEncode(item.Enclosure.Url) + 
                    "</a><br><br>");
            }
            html.Append("<a href=\"" + HttpUtility.HtmlEncode(item.Link) + "\">Original Story...</a><br>");
            html.Append("</span>");
            html.Append("</body>");
            html.Append("</html>");

            return html.ToString();
        }


        public static string Rss20ChannelToXmlString(Rss20Channel channel, 
            SmartRssConfig config,
            string itemFolder)
        {
            // Writes the channel header, then every item in order, then the channel address, all
            // inside one channel element.
            StringBuilder xmlStr = new StringBuilder(1024*4);

            xmlStr.Append("<channel>");
            xmlStr.Append("<title>" + HttpUtility.HtmlEncode(channel.Title) + "</title>");
            xmlStr.Append("<link>" + HttpUtility.UrlEncode(channel.Link) + "</link>");
            xmlStr.Append("<lastBuildDate>" + channel.LastBuildDate.ToUniversalTime().ToString("R") + "</lastBuildDate>");

            for (int i = 0; i < channel.Items.Count; ++i)
            {
                // Each item goes through Rss20ItemToXmlString, so serializing a channel may write
                // description files and clear item descriptions as a side effect.
                xmlStr.Append(
                    Helper.Rss20ItemToXmlString(channel.Items[i], config, itemFolder));
            }

            xmlStr.Append("<channelUrl>" + 
                HttpUtility.UrlEncode(channel.ChannelUrl) + "</channelUrl>");
            xmlStr.Append("</channel>");

            return xmlStr.ToString();
        }

        public static void DeleteItemDescriptionFile(string path, string fileName)
        {
            // The path and the name are joined with a backslash, as Windows paths require.
            string fullPath = path + "\\" + fileName;

            // A missing file is skipped instead of raising an error.
            if (File.Exists(fullPath))
                File.Delete(fullPath);
        }

        public static string ChannelLinkToXmlString(ChannelLink channelLink)
        {
            // The same escaping rules as the other XML writers apply: text is HTML-encoded, the
            // address is URL-encoded, and the file name and counts are written as they are.
            StringBuilder xmlStr = new StringBuilder(1028);

            xmlStr.Append("<channelLink>");
            xmlStr.Append("<title>" + HttpUtility.HtmlEncode(channelLink.Title) + "</title>");
            xmlStr.Append("<channelFileName>" + channelLink.ChannelFileName + "</channelFileName>");
            xmlStr.Append("<channelUrl>" + HttpUtility.UrlEncode(channelLink.ChannelUrl) + "</channelUrl>");
            xmlStr.Append("<category>" + HttpUtility.HtmlEncode(channelLink.Category) + "</category>");
            xmlStr.Append("<newItemCount>" + channelLink.NewItemCount.ToString() + "</newItemCount>");
            xmlStr.Append("<totalItemCount>" + channelLink.TotalItemCount.ToString() + "</totalItemCount>");
            xmlStr.Append("<podcastShowCount>" + channelLink.PodcastShowCount.ToString() + "</podcastShowCount>");
            xmlStr.Append("</channelLink>");

            return xmlStr.ToString();
        }

        public static string ChannelLinkToOpmlString(ChannelLink channelLink)
        {
            // Produces one OPML outline element. Unlike the XML writers, the feed address is
            // HTML-encoded for use as an attribute value rather than URL-encoded.
            StringBuilder xmlStr = new StringBuilder(1024 * 2);

            xmlStr.Append("<outline ");
            xmlStr.Append("title=\"" + HttpUtility.HtmlEncode(channelLink.Title) + "\" ");

            xmlStr.Append("type=\"rss\" category=\"" + HttpUtility.HtmlEncode(channelLink.Category) + "\" ");
            xmlStr.Append("xmlUrl=\"" + HttpUtility.HtmlEncode(channelLink.ChannelUrl) + "\" />");

            return xmlStr.ToString();
        }

        public static string CleanupString(string s)
        {
            // Every character below 0x20, tab and newline included, becomes a space, so the length
            // stays the same. For example, "a\tb\n" becomes "a b ".
            if (s == null) throw new ArgumentNullException("s");

            StringBuilder sb = new StringBuilder();

            foreach (char c in s)
            {
                if ((int)c < 0x20)
                    sb.Append(" ");
                else
                    sb.Append(c);
            }

            return sb.ToString();
        }

        //utilities
        public static string ShortString(
            string text, 
            Graphics g,
            Font font,
            int desWidth)
        {
            // If the text fits within desWidth it is returned unchanged. Otherwise characters are
            // added one by one until the prefix is wider than the room left after the ellipsis.
            SizeF srcSize = g.MeasureString(text, font);
            SizeF ellipsisSize = g.MeasureString("...", font);
            string ret = text;
            
            if (srcSize.Width > desWidth)
            {
                // The space for text is the target width minus the measured width of "...". For
                // example, with desWidth 100 and an ellipsis 12 wide, the prefix must fit in 88.
                int sourceWidth = desWidth - (int)ellipsisSize.Width;
                char[] source = text.ToCharArray();
                ret = "";

                ret += source[0].ToString();
                int beforeLength = 0;
                for (int i = 1; i < source.Length; ++i)
                {
                    if (g.MeasureString(ret, font).Width > sourceWidth)
                    {
                        beforeLength = ret.Length;
                        // The last character added is what pushed the prefix past the limit, so it
                        // is removed before the ellipsis is appended.
                        ret = ret.Substring(0, beforeLength - 1);
                        break;
                    }
                    ret += source[i].ToString();
                }

                ret += "...";
            }

            return ret;
        }

        public static SizeF MeasureStringExtend(
            Graphics g, 
            string text, 
            Font font, 
            int desWidth)
        {
            int beforeIndex = 0;
            int totalHeight = 0;
            int stringWidth = 0;
            StringBuilder beforeString = new StringBuilder();

            // The height is counted in lines of single-line text height. Text that already fits
            // counts as one line.
            SizeF totalSize = g.MeasureString(text, font);

            if (totalSize.Width > desWidth)
            {
                // The text is wrapped at spaces only. Words are added one at a time to the current
                // line, and each time the line gets too wide a new line is started.
                string[] strArray = text.Split(new char[] {' '});
                for (int i = 0; i < strArray.Length; ++i)
                {
                    beforeString.Append(strArray[i] + " ");
                    stringWidth = (int)g.MeasureString(beforeString.ToString(), font).Width;

                    if (stringWidth > desWidth)
                    {
                        // The current line always ends with a space, so LastIndexOf finds that
                        // trailing space. The index is 0 only when the line is just the space
                        // after an empty word.
                        beforeIndex = beforeString.ToString().LastIndexOf(" ");
                        if (beforeIndex > 0)
                        {
                            beforeString.Remove(0, beforeString.Length);
                            // The word that overflowed starts the next line, and the finished line
                            // is counted.
                            beforeString.Append(strArray[i] + " ");
                            ++totalHeight;
                        }
                        else
                        {
                            beforeString.Remove(0, beforeString.Length);
                            ++totalHeight;
                        }
                    }
                }

                // The last, partly filled line is counted too. For example, three lines of text 14
                // high give a height of 42, at the width desWidth.
                if (beforeString.Length > 0)
                    ++totalHeight;
            }
            else
            {
                ++totalHeight;
            }

            return new SizeF((float)desWidth, totalHeight * totalSize.Height);
        }

        public static int MeasureLabelHeight(Graphics g, Label lbl)
        {
            // The label's own text, font and width set the wrapped height, plus one pixel.
            return (int)Helper.MeasureStringExtend(g, lbl.Text, lbl.Font, lbl.Width).Height + 1;
        }

        public static int MeasureControlHeight(Graphics g, Control ctl)
        {
            // One line of the control's font is measured using "H" as sample text, plus four
            // pixels.
            return (int)MeasureStringExtend(g, "H", ctl.Font, ctl.Width).Height + 4;
        }

        public static void TranslateForm(
            System.Windows.Forms.Form frm, 
            ResourceManager resManager, 
            string lang)
        {
            // Fields of every visibility are read by reflection, so the form's designer controls
            // are reached even though they are private.
            FieldInfo[] fis = frm.GetType().GetFields(
                 BindingFlags.NonPublic | BindingFlags.Instance |
                 BindingFlags.Public | BindingFlags.IgnoreCase);

            foreach (FieldInfo fi in fis)
            {
                try
                {
                    // ComboBox and ListBox are matched through their ListControl base type. A
                    // field whose type has no base type throws here, and that exception is
                    // swallowed by the empty catch.
                    if(fi.FieldType.FullName == "System.Windows.Forms.Control" ||
                        fi.FieldType.FullName == "System.Windows.Forms.Label" ||
                        fi.FieldType.BaseType.FullName == "System.Windows.Forms.ListControl" ||
                        fi.FieldType.FullName == "System.Windows.Forms.Button" ||
                        fi.FieldType.FullName == "System.Windows.Forms.TextBox")
                    {
                        // A matched field that holds a control gets the form's font.
                        Control ctl = fi.GetValue(frm) as Control;
                        if (ctl != null)
                            ctl.Font = frm.Font;
                    }
                   
                }
                catch{ }
            }
        }

        public static void ErrorMsg(string pMsg, string pTitle)
        {
            MessageBox.Show(pMsg, pTitle, MessageBoxButtons.OK, 
                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public static void ShowInfoMsg(string pMsg)
        {
            // The product name from GetProductName is the caption.
            MessageBox.Show(pMsg, Helper.GetProductName(), MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public static string GetImageResourcePath(string pBmpName)
        {
            // This builds the manifest name of an embedded image. For example, "logo.bmp" in
            // assembly App becomes "App.Core.Images.logo.bmp".
            return Assembly.GetExecutingAssembly().GetName().Name + ".Core.Images." + pBmpName;
        }

        public static string GetAgentCode()
        {
        
			// For example, version 1.2.3 gives "c=PPCDemo&v=1.2.3". The revision number is not
			// included.
			Version version = VersionChecker.GetCurrentVersion();

            StringBuilder sb = new StringBuilder(128);

            sb.Append("c=PPC");
            sb.Append("Demo");

            sb.Append("&v=" + 
                version.Major.ToString() + "." + 
                version.Minor.ToString() + "." +
                version.Build.ToString());

            return sb.ToString();
        }

        public static ResourceManager GetResManager()
        {
            // The base name comes from the calling assembly's name, but the resources are loaded
            // from this assembly.
            return new ResourceManager(
                Assembly.GetCallingAssembly().GetName().Name + ".Core.strings", 
                Assembly.GetExecutingAssembly());
        }
        public static string FormatProgressStr(long length, long downloadedLength)
        {
            string str = "";

            // The limits are strict, so exactly 1048576 bytes shows in K, as 1024.0K. For example,
            // 3145728 with 1048576 done gives "1.0M/3.0M", and 2048 with 512 done gives
            // "0.5K/2.0K".
            if (length > 1048576)
            {
                float md = length / 1024f / 1024f;
                float mdw = (downloadedLength / 1024f / 1024f);
                str = mdw.ToString("F1") + "M/" + md.ToString("F1") + "M";
            }
            else if (length > 1024)
            {
                float kd = length / 1024f;
                float kdw = downloadedLength / 1024f;
                str = kdw.ToString("F1") + "K/" + kd.ToString("F1") + "K";
            }
            else
            {
                // Small known sizes show bytes with two decimals, for example "100.00B/500.00B".
                if (length > 0)
                {
                    float cur = downloadedLength;
                    str = cur.ToString("F") + "B/" + ((float)length).ToString("F") + "B";
                }
                else
                {
                    // A length of zero or less means the total is unknown, so only the downloaded
                    // amount is scaled. For example, 2048 gives "2.0K/UnKnown".
                    if (downloadedLength > 1048576)
                    {
                        float cur = downloadedLength / 1024f / 1024f;
                        str = cur.ToString("F1") + "M/UnKnown";
                    }
                    else if (downloadedLength > 1024)
                    {
                        float cur = downloadedLength / 1024f;
                        str = cur.ToString("F1") + "K/UnKnown";
                    }
                    else
                    {
                        float cur = downloadedLength;
                        str = cur.ToString("F") + "B/UnKnown";
                    }
                }
            }

            return str;
        }

        public static string GetMD5(string stringToHash)
        {
            MD5 md5 = MD5.Create();

            // ASCII encoding turns each character outside that range into '?', so such strings
            // hash as if they held '?'.
            byte[] inBytes = Encoding.ASCII.GetBytes(stringToHash);
            byte[] hash = md5.ComputeHash(inBytes);

            string ret = String.Empty;
            // Each of the 16 hash bytes becomes two lowercase hex digits, giving 32 characters.
            foreach (byte b in hash)
                ret += b.ToString("x2");

            return ret;
        }


        public static string GetLocalizedString(
            string key, 
            string lang, 
            string defaultString, 
            ResourceManager resManager)
        {
            // The resource name is the key plus a dot plus the language, for example "menuOk.de".
            // A missing entry falls back to defaultString.
            string locString = resManager.GetString(key + "." + lang);

            return (locString != null) ? locString : defaultString;
        }

        /// <summary>
        /// Every Today-screen value is stored under this one key in HKEY_LOCAL_MACHINE.
        /// </summary>
        static string todayKeyName = "Software\\Microsoft\\Today\\Items\\SmartRssPPC";
      
        public static void EnableTodayScreen(
            bool enable, 
            string dllPath, 
            string exePath,
            int fontSize,
            int interval)
        {
            IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);
            int WM_WININICHANGE = 0x001A;
            // Enabling creates the key, or reuses it, and writes the plugin settings and paths.
            // Any registry exception here reaches the caller.
            if (enable)
            {
                RegistryKey k = Registry.LocalMachine.CreateSubKey(todayKeyName);
                k.SetValue("Type", 4);
                k.SetValue("Enabled", 1);
                k.SetValue("Options", 0);
                k.SetValue("DLL", dllPath);
                k.SetValue("Selectability", 2);
                k.SetValue("EXE", exePath);
                k.SetValue("FontSize", fontSize);
                k.SetValue("Interval", interval);
                k.Close();

                // WM_WININICHANGE is broadcast to every top-level window so that the Today screen
                // is told the settings changed.
                Win32Window.SendMessage(HWND_BROADCAST, WM_WININICHANGE, 242, 0);
            }
            else
            {
                try
                {
                    // Passing false means a missing key raises no error. Any other failure is
                    // swallowed, so disabling never throws.
                    Registry.LocalMachine.DeleteSubKey(todayKeyName, false);
                    Win32Window.SendMessage(HWND_BROADCAST, WM_WININICHANGE, 242, 0);
                }
                catch
                {
                }
            }
        }

        public static int GetTodayChannelIndex()
        {
            // -1 stands for no stored index; the value is read without being deleted.
            object obj = Helper.GetTodayRegiValue("ChannelIndex", false);

            if (obj == null)
                return -1;

            return (int)obj;
        }

        public static int GetTodayItemIndex()
        {
            object obj = Helper.GetTodayRegiValue("ItemIndex", false);

            if (obj == null)
                return -1;

            return (int)obj;
        }

        public static void SetTodayData(
            int newItemCnt, 
            string title, 
            string subject, 
            int channelIndex, 
            int itemIndex)
        {
            try
            {
                // If the key is missing, because the Today screen was never enabled, nothing is
                // written. Any registry error is swallowed.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(todayKeyName, true);
                if (key == null)
                    return;

                key.SetValue("NewItem", newItemCnt);
                key.SetValue("Title", title);
                key.SetValue("Subject", subject);
                key.SetValue("ChannelIndex", channelIndex);
                key.SetValue("ItemIndex", itemIndex);
                key.Close();
            }
            catch
            {
            }
        }

        public static bool ShouldDisplayTodayData()
        {
            // Reading with deleteValue true consumes the flag: once a positive value has been
            // read, later calls return false until it is written again.
            object obj = Helper.GetTodayRegiValue("Display", true);

            if (obj == null)
                return false;
            if((int)obj > 0)
                return true;

            return false;
        }

        public static bool IsTodayScreenEnabled()
        {
            // A missing value, or a value of zero or less, counts as disabled.
            object obj = Helper.GetTodayRegiValue("Enabled", false);

            if (obj != null)
            {
                if ((int)obj > 0)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        public static object GetTodayRegiValue(string valName, bool deleteValue)
        {
            RegistryKey key = null;
            try
            { 
                // The key is opened writable only when the value is to be deleted afterwards.
                // Read-only access is enough for a plain read.
                key = Registry.LocalMachine.OpenSubKey(todayKeyName, deleteValue);
                if (key == null)
                    return null;

                object obj = key.GetValue(valName);
                if (obj == null)
                    return null;

                // With deleteValue true the value is read once and then removed, so each stored
                // value is returned to only one reader.
                if (deleteValue)
                    key.DeleteValue(valName);

                return obj;
            }
            catch
            {
                // Any registry error gives null, the same result as a missing key or value, so
                // callers cannot tell them apart.
                return null;
            }
            finally
            {
                if (key != null)
                {
                    // The key is closed on every path, including the early returns and the error
                    // path.
                    key.Close();
                }
            }
        }
    }
}
