/*
 * Builds the text command for a GetLongTermHistData history query; no response class is defined
 * here. Its filter fields and defaults match the batch CSV request: ids of -1, search times set at
 * construction and IsHitSavingData on. CreateCommandString differs at the end: it writes
 * DisplayTermType and always emits the signal list, instead of the CSV output settings.
 */
using System;
using System.Text;
namespace Talsaro.App.EvreRel
{
	/// <summary>
	/// GetLongTermHistData Request Class
	/// </summary>
	public class GetLongTermHistDataRequest : HistoryRequestBase
	{
		private	int	projectId = -1;
		public int ProjectId
		{
			get { return this.projectId; }
			set { this.projectId = value; }
		}

		private	int	serverId = -1;
		public int ServerId
		{
			get { return this.serverId; }
			set { this.serverId = value; }
		}

		private	int	driverId = -1;
		public int DriverId
		{
			get { return this.driverId; }
			set { this.driverId = value; }
		}

		private	int	groupId = -1;
		public int GroupId
		{
			get { return this.groupId; }
			set { this.groupId = value; }
		}

		private	string	projectNameStr = string.Empty;
		private	string	serverHostStr = string.Empty;
		private	string	driverHostStr = string.Empty;
		private	string	groupNameStr = string.Empty;

		private	string	lotNumberStr = string.Empty;
		public string LotNumber
		{
			set { this.lotNumberStr = value; }
			get { return this.lotNumberStr; }
		}

		private	string	lotTypeStr = string.Empty;
		public string LotType
		{
			set { this.lotTypeStr = value; }
			get { return this.lotTypeStr; }
		}

		private	bool	isAllPeriod;
		public bool IsAllPeriod
		{
			get { return isAllPeriod; }
			set { this.isAllPeriod = value; }
		}

		/// <summary>
		/// Defaults to the time the request is built; both times are written even when IsAllPeriod
		/// is true.
		/// </summary>
		private	DateTime searchBeginTimeLocal = DateTime.Now;
		public DateTime SearchBeginTimeLocal
		{
			set { searchBeginTimeLocal = value; }
			get { return this.searchBeginTimeLocal; }
		}

		private	DateTime searchEndTimeLocal = DateTime.Now;
		public DateTime SearchEndTimeLocal
		{
			set { searchEndTimeLocal = value; }
			get { return this.searchEndTimeLocal; }
		}

		private	bool isHitSavingData = true;
		public bool IsHitSavingData
		{
			set { isHitSavingData = value; }
			get { return this.isHitSavingData; }
		}

		private	int configId = -1;
		public int ConfigId
		{
			set { configId = value; }
			get { return this.configId; }
		}

		/// <summary>
		/// Sent as a raw integer with no range check in this class.
		/// </summary>
		private	int	displayTermType;
		public int DisplayTermType
		{
			set { displayTermType = value; }
			get { return this.displayTermType; }
		}

		/// <summary>
		/// Starts as an empty array, so an unset list sends ShowSignalListNum: 0 with no item
		/// lines; assigning null would make the Length read throw.
		/// </summary>
		private	int[] showSignalList = new int[0];
		public int[] ShowSignalList
		{
			set { showSignalList = value; }
			get { return this.showSignalList; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public GetLongTermHistDataRequest()
			: base()
		{
			this._command = "GetLongTermHistData";
			this._type = CommandType.Request;
		}

		/// <summary>
		/// Convert Request class to command string.
		/// <para>This function consist of header and body.</para>
		/// <para>header is included in base class.</para>
		/// </summary>
		/// <returns>command string</returns>
		internal override string CreateCommandString()
		{
			// Header text from the base class comes first, then the body lines in a fixed key
			// order.
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			command.AppendLine(string.Format("ProjectId: {0}", projectId.ToString()));
			command.AppendLine(string.Format("ServerId: {0}", serverId.ToString()));
			command.AppendLine(string.Format("DriverId: {0}", driverId.ToString()));
			command.AppendLine(string.Format("GroupId: {0}", groupId.ToString()));
			command.AppendLine(string.Format("LotNumber: {0}", lotNumberStr));
			command.AppendLine(string.Format("LotType: {0}", lotTypeStr));
			// Booleans go out as 1 or 0.
			if(isAllPeriod)	command.AppendLine("IsAllPeriod: 1");
			else			command.AppendLine("IsAllPeriod: 0");
			// The format gives zero-padded year/month/day and a 24-hour clock; '/' and ':' in a
			// .NET custom pattern are the current culture's separators.
			command.AppendLine(string.Format("SearchBeginTimeLocal: {0:yyyy/MM/dd HH:mm:ss}",
				searchBeginTimeLocal));
			command.AppendLine(string.Format("SearchEndTimeLocal: {0:yyyy/MM/dd HH:mm:ss}",
				searchEndTimeLocal));
			if(isHitSavingData)	command.AppendLine("IsHitSavingData: 1");
			else				command.AppendLine("IsHitSavingData: 0");
			command.AppendLine(string.Format("ConfigId: {0}", configId));
			command.AppendLine(string.Format("DisplayTermType: {0}", displayTermType));

			// Unlike the batch CSV request, the list is always sent; for example {7, 12, 30} gives
			// ShowSignalListNum: 3, then ShowSignalList1: 7 through ShowSignalList3: 30, numbered
			// from 1.
			command.AppendLine(string.Format("ShowSignalListNum: {0}",
				showSignalList.Length));
			for (int i = 0; i < showSignalList.Length; ++i)
			{
				command.AppendLine(string.Format("ShowSignalList{0}: {1}",
					i + 1,
					showSignalList[i]));
			}

			return command.ToString();
		}
	}
}
