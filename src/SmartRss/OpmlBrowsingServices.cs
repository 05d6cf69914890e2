/*
 * Fetches an OPML subscription list and turns it into a Windows Forms TreeNode hierarchy. GetSubs
 * reads the whole source into a string and passes it to ReadBloglinesFeed. The parser walks
 * outline elements in order: feeds become leaves tagged with a ChannelLink, and other outlines
 * become category nodes. A current-node pointer moves down into non-empty categories and back up
 * on each outline end tag. Fetch errors reach the caller, while parse errors come back as null.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Web;

namespace SmartRss
{
	public class OpmlBrowsingServices
	{
		#region Constructor

		/// <summary>
		/// Only stores the source and credentials; nothing is read until GetSubs runs.
		/// </summary>
		public OpmlBrowsingServices(string url, string userName, string pwd)
		{
			_serviceUrl = url;
			_userName = userName;
			_pwd = pwd;
		}
		
		#endregion

		#region Public methods

		public TreeNode GetSubs()
		{		
			StreamReader reader=null;
			HttpWebRequest webRequest = null;
			HttpWebResponse webResp = null;
			try 
			{
				// Get Feed Response
				if(_serviceUrl.StartsWith("\\"))
				{
					// A value beginning with a backslash, such as a share path, is opened as a
					// file; anything else is requested over HTTP.
					reader = new StreamReader(_serviceUrl);
				}
				else
				{
					webRequest = (HttpWebRequest) HttpWebRequest.Create(_serviceUrl);
					webRequest.Timeout = 45000;

					// Credentials are attached only when both values are non-null, so empty
					// strings still get sent.
					if (	(_userName != null) 
						&&	( _pwd != null)	) 
					{
						webRequest.Credentials = new NetworkCredential(_userName, _pwd);
					}

					webRequest.KeepAlive = false;
					webResp = (HttpWebResponse)webRequest.GetResponse();
					reader = new StreamReader(webResp.GetResponseStream());
				}
				string feedString = reader.ReadToEnd();
				// Clearing the request after a successful read keeps the finally block from
				// aborting it. A request that fails before this line is aborted there.
				webRequest = null;
				return ReadBloglinesFeed(feedString);
			} 
			catch
			{
				throw;
			} 
			finally 
			{
				if(webRequest != null)
					webRequest.Abort();
		
				if(webResp != null)
					webResp.Close();
			
				if(reader != null)
					reader.Close();
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Read a OPML file and produce a TreeNode with subs
		/// </summary>
		/// <param name="feedString"></param>
		/// <returns></returns>
		private TreeNode ReadBloglinesFeed(string feedString)
		{
			XmlTextReader reader = null;
			
			try
			{
				// Parse xml response and generate TreeView
				string currentCat=null;
				TreeNode resultNodes=null;
				TreeNode currentNode=null;
				TreeNode nodeToAdd=null;
				
				reader = new XmlTextReader(feedString, XmlNodeType.Document, 
					new XmlParserContext(null, null, null, XmlSpace.None, 
					Encoding.UTF8));
				reader.XmlResolver = null;
				// The outer loop skips everything up to the opml element. The inner loop then
				// reads the rest of the document.
				while (!reader.EOF)
				{
					reader.Read();
					
					if(reader.LocalName == "opml" && reader.NodeType == XmlNodeType.Element)
					{
						while (!reader.EOF)
						{
							reader.Read();
							if(reader.LocalName == "outline" && reader.NodeType == XmlNodeType.Element)
							{
								// The title falls back to the text attribute, and the feed address
								// falls back to url when xmlUrl is missing.
								string title = reader.GetAttribute("title");
								if(title == null)
									title = reader.GetAttribute("text");
								string subscribeId= reader.GetAttribute("xmlUrl");
								if(subscribeId == null)
									subscribeId = reader.GetAttribute("url");
								// An outline is a feed only if it has an address not ending in
								// "opml", compared case-insensitively. An outline without an
								// address, or one pointing at another OPML file, becomes a
								// category tagged with that address.
								if(subscribeId !=null && !subscribeId.ToLower().EndsWith("opml"))
								{
									// Extract info of a subscription
									ChannelLink newSubscription=new ChannelLink();
									if(title!="" && title!=null)
									{
										newSubscription.Title=title;
									}
									else
									{
										newSubscription.Title=HttpUtility.UrlDecode(subscribeId);
									}
									newSubscription.ChannelUrl=HttpUtility.UrlDecode(subscribeId);			
									newSubscription.Category=currentCat;

									nodeToAdd = new TreeNode(newSubscription.Title);
									nodeToAdd.Tag = newSubscription;

									// A feed that appears before any category gets a synthetic
									// "Feeds" root, and later feeds are filed under "No-Category".
									if(resultNodes==null)
									{
										// Create the root
										resultNodes = new TreeNode("Feeds");
										resultNodes.ImageIndex = 2;
										resultNodes.SelectedImageIndex = 2;
										currentCat = "No-Category";
										// We are setting the current Node
										currentNode = resultNodes;
									}
									currentNode.Nodes.Add(nodeToAdd);
									// A feed written with an end tag becomes the current node
									// until that end tag steps back up.
									if(!reader.IsEmptyElement)
										currentNode = nodeToAdd;
								}
								else
								{
									currentCat = title;
									// Extract info of a category
									nodeToAdd = new TreeNode(currentCat);
									nodeToAdd.ImageIndex = 2;
									nodeToAdd.SelectedImageIndex = 2;
									if(subscribeId != null)
									{
										nodeToAdd.Tag = subscribeId;
									}

									// When the first outline is a category, it becomes the root
									// itself, and later top-level outlines nest beneath it.
									if(resultNodes==null)
									{
										resultNodes = nodeToAdd;
										currentCat = title;
										// We are setting the current Node
										currentNode = resultNodes;
									}
									else
									{
										// The condition reduces to !IsEmptyElement. A self-closing
										// outline produces no end tag to step back up, so it must
										// not become the current node.
										currentNode.Nodes.Add(nodeToAdd);
										// If the list is not empty, it becomes the current node
										if(	((subscribeId == null) && (!reader.IsEmptyElement)) 
											|| ((subscribeId != null) && (!reader.IsEmptyElement)) )
											currentNode = nodeToAdd;
									}
								}
							}
							else if(reader.LocalName == "outline" && reader.NodeType == XmlNodeType.EndElement)
							{
								// Set current node to the parent node
								if(currentNode.Parent != null)
									currentNode = currentNode.Parent;					
							}
						}
					}
				}
				return  resultNodes;
			}
			catch(Exception)
			{
				// Callers get null for malformed XML and also for a document with no outline
				// elements.
				return null;
			}
			finally
			{
				if(reader != null)
					reader.Close();
			}
		}

		#endregion

		#region Private properties

		/// <summary>
		/// These fields are set once by the constructor and read only by GetSubs.
		/// </summary>
		protected string _serviceUrl;
		protected string _userName;
		protected string _pwd;

		#endregion
	}
}
