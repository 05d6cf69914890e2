/*
 * Fetches the user's subscription list from the Bloglines listing service over HTTP and turns the
 * returned OPML into a WinForms tree. GetSubs sends the request with the stored user name and
 * password as network credentials, reads the whole body into a string and passes it to
 * ReadBloglinesFeed. That method walks the XML with a forward-only reader. Outlines carrying an
 * xmlUrl become feed nodes tagged with a ChannelLink, and the other outlines become folder nodes.
 * A parentNode cursor moves down into each outline that has an end tag and back up at that end
 * tag.
 */
using System.Net;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;
using System.Web;

namespace SmartRss.Bloglines
{
	public class BloglinesServices
	{

		#region variables
		protected string _userName;
		protected string _pwd;
		protected string _serviceUrl="http://rpc.bloglines.com/listsubs";
		#endregion

		#region construct
		public BloglinesServices(string userName,string pwd)
		{
			_userName=userName;
			_pwd=pwd;
		}
		#endregion

		#region methods
		/// <summary>
		/// Get all feeds from Bloglines
		/// </summary>
		/// <returns>An treenode object includes all Bloglines Feeds</returns>
		public TreeNode GetSubs()
		{
			StreamReader reader=null;
			HttpWebRequest request=null;
			HttpWebResponse response=null;
			try
			{
				request=(HttpWebRequest)WebRequest.Create(_serviceUrl);
				// Timeout is in milliseconds, so the request gives up after 20 seconds.
				request.Timeout=20000;
				request.Credentials=new NetworkCredential(_userName,_pwd);
				request.KeepAlive=false;
				response=(HttpWebResponse)request.GetResponse();
				reader=new StreamReader(response.GetResponseStream());
				string feedsList=reader.ReadToEnd();
				// The finally block still runs after this return, closing the request, response
				// and reader; any failure is rethrown to the caller.
				return ReadBloglinesFeed(feedsList);
			}
			catch
			{
				throw;
			}
			finally
			{
				if(request!=null)
				{
					request.Abort();
				}
				if(response!=null)
				{
					response.Close();
				}
				if(reader!=null)
				{
					reader.Close();
				}
			}
		}

		private TreeNode ReadBloglinesFeed(string feedString)
		{
			XmlTextReader reader=null;
			try
			{
				// category holds the title of the most recently opened folder outline, in document
				// order, and is stamped on every feed created after it.
				string category=null;
				TreeNode root=null;
				TreeNode parentNode=null;
				reader=new XmlTextReader(feedString
					,XmlNodeType.Document
					,new XmlParserContext(null,null,null,XmlSpace.None,Encoding.UTF8));
				// With no resolver, the reader does not fetch external DTDs or entities named in
				// the document.
				reader.XmlResolver=null;
				while(!reader.EOF)
				{
					reader.Read();
					if(reader.LocalName=="opml" && reader.NodeType==XmlNodeType.Element)
					{
						while(!reader.EOF)
						{
							reader.Read();
							if(reader.LocalName=="outline" && reader.NodeType==XmlNodeType.Element)
							{
								string title=reader.GetAttribute("title");
								string xmlUrl=reader.GetAttribute("xmlUrl");
								
								if(xmlUrl!=null && xmlUrl!="")
								{
									ChannelLink channel=new ChannelLink();
									// A missing or empty title falls back to the URL-decoded feed
									// address.
									if(title!="" && title!=null)
										channel.Title=title;
									else
										channel.Title=HttpUtility.UrlDecode(xmlUrl);
									channel.ChannelUrl=HttpUtility.UrlDecode(xmlUrl);
									channel.Category=category;
									TreeNode node=new TreeNode(channel.Title);
									node.Tag=channel;
									// This relies on a folder outline having come first, so that
									// parentNode is already set.
									parentNode.Nodes.Add(node);
									// Only an outline with an end tag is stepped into, as that
									// end tag steps back out.
									if(!reader.IsEmptyElement)
										parentNode=node;
								}
								else
								{
									category=title;
									TreeNode node=new TreeNode(category);
									// The first outline without an xmlUrl becomes the root, and
									// feeds directly under it get the category "Bloglines" rather
									// than the root's title.
									if(root==null)
									{
										root=node;
										category="Bloglines";
										parentNode=root;
									}
									else
									{
										parentNode.Nodes.Add(node);
										if(!reader.IsEmptyElement)
											parentNode=node;
									}
								}
							}
							else if(reader.LocalName=="outline" && reader.NodeType==XmlNodeType.EndElement)
							{
								// Each outline end tag climbs one level; empty outlines produce no
								// end tag, which matches the IsEmptyElement checks above.
								parentNode=parentNode.Parent;
							}
						}
					}
				}
				// root stays null when the document holds no outline without an xmlUrl.
				return root;
			}
			catch
			{
				// A list that cannot be read reaches the caller as an error, not as no tree.
				throw;
			}
			finally
			{
				if(reader!=null)
				{
					reader.Close();
				}
			}
		}
		#endregion
	}
}
