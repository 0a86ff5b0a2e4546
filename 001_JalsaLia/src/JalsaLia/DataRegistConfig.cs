/*
 * Holds a list of registration entries and moves it to and from an XML file rooted at
 * dataregistlist. Each entry names a project, server and driver, a target, a data type, a group
 * and a list of hist id pairs. Entries come from Read, which appends one per regist element, or
 * from AddRegistTrend and AddRegistAlarm; LastAddItem then gives access to the newest entry so
 * hist pairs can be attached. Write saves the whole list into a fresh time-stamped folder, and
 * GetFilePath reports the path most recently stored by either Read or Write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;

namespace Talsaro.App.Common
{
	/// <summary>
	/// RegistInfos is never cleared here, so calling Read on several files, or Read after the Add
	/// methods, collects the entries from all of them in one list.
	/// </summary>
	public class DataRegistConfig
	{
		/// <summary>
		/// 登録情報
		/// </summary>
		public class RegistInfo
		{
			/// <summary>
			/// データ
			/// </summary>
			public int ProjectId { get; set; }

			/// <summary>
			/// データ
			/// </summary>
			public int ServerId { get; set; }

			/// <summary>
			/// データ
			/// </summary>
			public int DriverId { get; set; }

			/// <summary>
			/// データ
			/// </summary>
			public string Target { get; set; } = "db";

			/// <summary>
			/// データ
			/// </summary>
			public string DataType { get; set; } = Define.DATA_REGIST_TYPE_TREND;

			/// <summary>
			/// データ
			/// </summary>
			public int GroupId { get; set; } = -1;

			/// <summary>
			/// Histファイルリスト
			/// </summary>
			public List<HIST_INFO> FileList { get; private set; } = new List<HIST_INFO>();

			/// <summary>
			/// ファイル情報の追加
			/// </summary>
			public void AddHistInfo(HIST_INFO histInfo)
			{
				this.FileList.Add(histInfo);
			}

			/// <summary>
			/// ファイル情報の取得
			/// </summary>
			/// <param name="index">リストの要素番号</param>
			/// <returns>ファイル情報</returns>
			public HIST_INFO GetHistInfo(int index)
			{
				// An index at or past the end yields HIST_INFO(0, 0) instead of an error, so a
				// caller cannot tell it apart from a stored pair whose ids are both zero.
				if (index < this.FileList.Count)
				{
					return this.FileList[index];
				}
				return new HIST_INFO(0, 0);
			}

			/// <summary>
			/// ファイル情報
			/// </summary>
			/// <returns>件数</returns>
			public int CountHistInfo() {
				return this.FileList.Count();
			}
		}

		/// <summary>
		/// Histデータ情報
		/// </summary>
		public struct HIST_INFO
		{
			/// <summary>
			/// Write emits these two fields as the hist_id and sub_id attributes, and Read stores
			/// -1 for either attribute that is left empty.
			/// </summary>
			public int histId;
			public int histSubId;
			public HIST_INFO(int id, int subId)
			{
				this.histId = id;
				this.histSubId = subId;
			}
		}

		/// <summary>
		/// 登録情報
		/// </summary>
		public List<RegistInfo> RegistInfos { get; private set; } = new List<RegistInfo>();

		/// <summary>
		/// 最終登録情報
		/// </summary>
		public RegistInfo LastAddItem
		{
			get
			{
				// Returns null when the list is empty, so callers must check the result before
				// attaching hist pairs to it.
				if (this.RegistInfos.Count <= 0)
				{
					return null;
				}

				return this.RegistInfos[RegistInfos.Count - 1];
			}
		}

		/// <summary>
		/// XMLファイルパス
		/// </summary>
		private string filePath = "";

		/// <summary>
		/// エラーメッセージ
		/// </summary>
		private string lastErrorMsg = "";

		/// <summary>
		/// constructor
		/// </summary>
		public DataRegistConfig() {}

		/// <summary>
		/// XMLファイルから読み込む
		/// </summary>
		/// <param name="filePath">ファイルパス</param>
		/// <returns>結果</returns>
		public bool Read(string filePath)
		{
			// state starts true and is cleared by any element with missing data, but parsing
			// carries on after such an error. The result is therefore false if at least one
			// problem was found, and GetLastError reports only the last of them.
			bool state    = true;
			XmlDocument   xmlDoc = new XmlDocument();
			XmlNodeReader xmlReader = null;
			this.filePath = filePath;
			try
			{
				xmlDoc.Load(filePath);
				// Only the dataregistlist element directly under the document is read, and the
				// reader walks every descendant of it in document order.
				XmlNode root = xmlDoc.SelectSingleNode("dataregistlist");
				xmlReader = new XmlNodeReader(root);
				// item is the entry being filled and is null outside a regist element, which is
				// how child elements found outside one are detected as errors.
				RegistInfo item = null;
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element)
					{
						switch (xmlReader.LocalName)
						{
							// タグ：regist 登録情報
							case ("regist"):
								// 登録情報を生成
								item = new RegistInfo();
								// Attributes are read by position, not by name: the first is taken
								// as the target and the second as the data type, matching the
								// order in which Write emits target and datatype. An empty target
								// keeps the default "db".
								string target = xmlReader.GetAttribute(0);
								if (target.Length != 0)
								{
									item.Target = target;
								}
								string type = xmlReader.GetAttribute(1);
								if (type.Length == 0)
								{
									// An empty data type leaves the default trend type in place.
									break;
								}
								item.DataType = type;
								break;

							// タグ：project_id プロジェクトID
							case ("project_id"):
								// ReadString returns the element's text. An empty value, or a
								// value outside a regist element, is recorded as an error;
								// non-numeric text makes Convert.ToInt32 throw, which leaves Read
								// through the catch block.
								string proj = xmlReader.ReadString();
								if (item != null && proj.Length != 0)
								{
									item.ProjectId = Convert.ToInt32(proj);
								} else {
									this.lastErrorMsg = string.Format(Define.DT_REG_XML_ERR_NO_DATA, "element <project_id>");
									state = false;
								}
								break;

							// タグ：server_id 装置ID
							case ("server_id"):
								string server = xmlReader.ReadString();
								if (item != null && server.Length != 0)
								{
									item.ServerId = Convert.ToInt32(server);
								} else {
									this.lastErrorMsg = string.Format(Define.DT_REG_XML_ERR_NO_DATA, "element <server_id>");
									state = false;
								}
								break;

							// タグ：driver_id ドライバID
							case ("driver_id"):
								string driver = xmlReader.ReadString();
								if (item != null && driver.Length != 0)
								{
									item.DriverId = Convert.ToInt32(driver);
								} else {
									this.lastErrorMsg = string.Format(Define.DT_REG_XML_ERR_NO_DATA, "element <driver_id>");
									state = false;
								}
								break;

							// タグ：group_id グループID
							case ("group_id"):
								string group = xmlReader.ReadString();
								if (item != null && group.Length != 0)
								{
									item.GroupId = Convert.ToInt32(group);
								} else {
									this.lastErrorMsg = string.Format(Define.DT_REG_XML_ERR_NO_DATA, "element <group_id>");
									state = false;
								}
								break;

							// タグ：一時ファイル
							case ("file"):
								// The first attribute is the hist id and the second the sub id,
								// and an empty value becomes -1. A pair is rejected only when both
								// are -1, so hist_id="5" sub_id="" is stored as (5, -1).
								string histIdStr = xmlReader.GetAttribute(0);
								HIST_INFO histInfo;
								histInfo.histId = (histIdStr == "") ? -1 : Convert.ToInt32(histIdStr);
								string histSubIdStr = xmlReader.GetAttribute(1);
								histInfo.histSubId = (histSubIdStr == "") ? -1 : Convert.ToInt32(histSubIdStr);
								if (item == null || (
									histInfo.histId == -1 &&
									histInfo.histSubId == -1)) {
									this.lastErrorMsg = string.Format(Define.DT_REG_XML_ERR_NO_ATTR, "element <file>");
									state = false;
									break;
								}
								item.AddHistInfo(histInfo);
								break;
						}
					}
					else if (xmlReader.NodeType == XmlNodeType.EndElement)
					{
						if (xmlReader.LocalName.Equals("regist"))
						{
							// Entries are appended in the order their regist elements close, and
							// item is reset so that stray child elements after this point are
							// reported.
							this.RegistInfos.Add(item);
							item = null;
							continue;
						}
						if (xmlReader.LocalName.Equals("dataregistlist"))
						{
							break;
						}
					}
				}
			} catch(Exception e)
			{
				// Marks failure before rethrowing; the finally block still closes the reader, and
				// the caller receives the exception instead of a false result.
				state = false;
				throw e;
			} finally {
				if (xmlReader != null)
				{
					xmlReader.Close();
				}
			}
			return state;
		}

		/// <summary>
		/// XMLファイルに書き込む
		/// </summary>
		/// <returns>結果</returns>
		public bool Write()
		{
			XmlTextWriter xwriter = null;
			// Each call writes into a folder under DATA_REGIST_DIR_PATH named by the current local
			// time in yyyyMMddHHmmss form, so two calls within the same second resolve to the same
			// folder and file.
			string registDirPath = Define.DATA_REGIST_DIR_PATH + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.DirectorySeparatorChar;
			// The new path replaces whatever Read stored, so GetFilePath afterwards names the file
			// just written.
			this.filePath = registDirPath + Define.DATA_REGIST_FILE_NAME;
			if (! Directory.Exists(registDirPath))
			{
				Directory.CreateDirectory(registDirPath);
			}
			try {
				xwriter = new XmlTextWriter(this.filePath, Encoding.UTF8);
				xwriter.Formatting = Formatting.Indented;
				// WriteStartDocument(true) writes an XML declaration marked standalone="yes".
				xwriter.WriteStartDocument(true);
				xwriter.WriteStartElement("dataregistlist");

				foreach (RegistInfo info in this.RegistInfos) {
					xwriter.WriteStartElement("regist");
					xwriter.WriteAttributeString("target", info.Target);
					xwriter.WriteAttributeString("datatype", info.DataType);
					xwriter.WriteElementString("project_id", info.ProjectId.ToString());
					xwriter.WriteElementString("server_id", info.ServerId.ToString());
					xwriter.WriteElementString("driver_id", info.DriverId.ToString());
					// Only trend entries carry group_id and a filelist of hist pairs; other types,
					// such as alarm entries, get just the three ids. When such an entry is read
					// back, GroupId keeps its default of -1, and Read skips the filelist wrapper
					// element because no case matches it.
					if (info.DataType.Equals(Define.DATA_REGIST_TYPE_TREND))
					{
						xwriter.WriteElementString("group_id", info.GroupId.ToString());
						xwriter.WriteStartElement("filelist");
						foreach (HIST_INFO histInfo in info.FileList)
						{
							xwriter.WriteStartElement("file");
							xwriter.WriteAttributeString("hist_id", histInfo.histId.ToString());
							xwriter.WriteAttributeString("sub_id", histInfo.histSubId.ToString());
							xwriter.WriteEndElement();
						}
						xwriter.WriteEndElement();
					}
					xwriter.WriteEndElement();
				}
				xwriter.WriteEndElement();
				xwriter.WriteEndDocument();

				Directory.CreateDirectory(registDirPath);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally 
			{
				if (xwriter != null)
				{
					// Flushing and closing in finally releases the file even when writing fails
					// part way, which can leave a partly written file behind.
					xwriter.Flush();
					xwriter.Close();
				}
			}
			// The method either returns true or throws; there is no false outcome.
			return true;
		}

		/// <summary>
		/// ファイルパスを取得
		/// </summary>
		/// <returns>ファイルパス</returns>
		public string GetFilePath()
		{
			return this.filePath;
		}

		/// <summary>
		/// エラーメッセージを取得
		/// </summary>
		/// <returns>エラーメッセージ</returns>
		public string GetLastError()
		{
			return this.lastErrorMsg;
		}

		/// <summary>
		/// 時系列情報のデータを登録情報に追加
		/// </summary>
		public void AddRegistTrend(int projectId, int serverId, int driverId, int groupId) {
			// Target stays at its default "db" and FileList starts empty; hist pairs are added
			// afterwards through LastAddItem.AddHistInfo.
			this.RegistInfos.Add(new RegistInfo(){ DataType = Define.DATA_REGIST_TYPE_TREND, ProjectId = projectId, ServerId = serverId, DriverId = driverId, GroupId = groupId });
		}

		/// <summary>
		/// アラーム情報のデータを登録情報に追加
		/// </summary>
		public void AddRegistAlarm(int projectId, int serverId, int driverId) {
			// Alarm entries keep GroupId at -1, and Write leaves out their group and file list.
			this.RegistInfos.Add(new RegistInfo(){ DataType = Define.DATA_REGIST_TYPE_ALARM, ProjectId = projectId, ServerId = serverId, DriverId = driverId });
		}
	}
}
