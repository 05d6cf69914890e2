using System;
using System.Xml;
using System.IO;
using System.Text;

namespace SmartRss
{
	/// <summary>
	/// Summary description for SmartRssFile.
	/// </summary>
	public class SmartRssFile
	{
		public SmartRssFile()
		{
		}

		public static void MkDir(string path)
		{
			if(!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
		}
		
		/// <summary>
		/// save string into a file
		/// </summary>
		/// <param name="path">path without file name</param>
		/// <param name="fileName">use a timestamp based name if null</param>
		/// <param name="content"></param>
		/// <returns>file name saved</returns>
		public static string SaveFile(string path,string itemFolder,string fileName,string content)
		{
			StreamWriter sw = null;
			try
			{
				if(!Directory.Exists(path))
				{
					MkDir(path);
				}
				if(fileName==null)
				{
					// The current tick count is used as the file name, counting up until the name
					// is unused, so two saves in the same tick still get distinct names.
					long ticks = DateTime.Now.Ticks;
					while(true)
					{
						fileName = ticks.ToString();
						if(!File.Exists(path + "\\" + itemFolder + "\\" + fileName))
						{
							break;
						}
						ticks++;
					}
				}
				sw = File.CreateText(path + "\\" + itemFolder + "\\" + fileName);
				sw.Write(content);
				// The returned name is relative to path; an empty string means the save failed.
				return itemFolder + "\\" + fileName;
			}
			catch
			{
				return "";
			}
			finally
			{
				if(sw!=null)
				sw.Close();
			}
		}

		/// <summary>
		/// read whole string of a file
		/// </summary>
		/// <param name="path"></param>
		/// <param name="fileName"></param>
		/// <returns>empty string if error occur</returns>
		public static string ReadFile(string path,string fileName)
		{
			StreamReader sr = null;
			try
			{
				sr = File.OpenText(path + "\\" + fileName);
				string result = sr.ReadToEnd();
				return result;
			}
			catch
			{
				// Any read error gives an empty string, so an empty file and a missing file look
				// the same to callers.
				return "";
			}
			finally
			{
				if(sr!=null)
					sr.Close();
			}
		}

		/// <summary>
		/// save rss20channel in Xml format string
		/// </summary>
		/// <param name="channel"></param>
		/// <returns></returns>
		public static string ChannelToFile(Rss20Channel channel,string fileName,SmartRssConfig config)
		{
			MkDir(config.SubDataPath);
			if(fileName==null)
			{
				// generate file name by timestamp
				long ticks = DateTime.Now.Ticks;
				while(true)
				{
					fileName = ticks.ToString();
					if(!File.Exists(config.SubDataPath + "\\" + fileName + ".chn"))
					{
						break;
					}
					ticks++;
				}
			}
			string path = config.SubDataPath + "\\" + fileName + ".chn";
			
			// Each channel gets a folder of the same name beside its .chn file, created before the
			// file is written.
			MkDir(config.SubDataPath + "\\" + fileName);
			// save to file
			StreamWriter sw = new StreamWriter(path,false,System.Text.Encoding.UTF8);
			sw.Write(Helper.Rss20ChannelToXmlString(channel,config,fileName));
			sw.Close();
			return fileName;
		}
		
		/// <summary>
		/// reset Rss20Channel from file based on DataPath
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static Rss20Channel FileToChannel(string fileName,SmartRssConfig config)
		{
			XmlTextReader reader = null;
			try
			{
				string path = config.SubDataPath + "\\" + fileName + ".chn";
				reader = new XmlTextReader(path);
				// With no resolver set, external DTDs and entities are not fetched while reading
				// the saved file.
				reader.XmlResolver = null;
				Rss20ChannelReader channelReader = new Rss20ChannelReader(reader);
				return channelReader.Read();
			}
			catch(Exception)
			{
				// if fail return an empty channel
				// _categories[_currentCategory] will not be initialized
				return new Rss20Channel();
			}
			finally
			{
				if(reader!=null)
				{
					reader.Close();
				}
			}
		}
	}
}
