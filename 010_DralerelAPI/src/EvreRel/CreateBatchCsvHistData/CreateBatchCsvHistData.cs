/*
 * Builds the text command that asks the server to export history data to CSV files in a batch, and
 * reads back the list of file paths it returns. The request holds filter and output settings with
 * defaults (ids of -1, NumberOfRows 10000, IsHitSavingData on). CreateCommandString appends these
 * settings as "Key: value" lines after the header from HistoryRequestBase.
 * CreateBatchCsvHistDataResponse.Parse reads the base items first. Only when Status is 0 does it
 * read RecordNum and then one numbered CsvFilePath key per record, through CsvFilePathData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Talsaro.App.Common.Define;

namespace Talsaro.App.EvreRel
{
	/// <summary>
	/// CreateBatchCsvHistData Request Class
	/// </summary>
	public class CreateBatchCsvHistDataRequest : HistoryRequestBase
	{
		/// <summary>
		/// Identifier fields default to -1 and are sent as is when the caller leaves them unset.
		/// </summary>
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
		/// Both search times default to the moment the request is built, and both are written even
		/// when IsAllPeriod is true.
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

		private bool	targetAllSignals;
		public bool TargetAllSignals
		{
			set { targetAllSignals = value; }
			get { return this.targetAllSignals; }
		}

		private	int outputInterval;
		public int OutputInterval
		{
			set { outputInterval = value; }
			get { return this.outputInterval; }
		}

		private	bool byEachDay;
		public bool ByEachDay
		{
			set { byEachDay = value; }
			get { return this.byEachDay; }
		}

		private	int numberOfRows = 10000;
		public int NumberOfRows
		{
			set { numberOfRows = value; }
			get { return this.numberOfRows; }
		}

		/// <summary>
		/// Kept as an int so the command line carries the enum's numeric value; the property casts
		/// in both directions.
		/// </summary>
		private	int	dispForm;
		public DISP_FORM_OF_SIGNAL_VALUE DispForm
		{
			set { dispForm = (int)value; }
			get { return (DISP_FORM_OF_SIGNAL_VALUE)dispForm; }
		}

		/// <summary>
		/// Has no default, so it must be set whenever TargetAllSignals is false, because
		/// CreateCommandString reads its Length in that case.
		/// </summary>
		private	int[] showSignalList;
		public int[] ShowSignalList
		{
			set { showSignalList = value; }
			get { return this.showSignalList; }
		}

		public int CsvEncoding { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public CreateBatchCsvHistDataRequest()
			: base()
		{
			this._command = "CreateBatchCsvHistData";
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
			// Starts from the header text produced by the base class, so every line below is
			// appended after it.
			StringBuilder command = new StringBuilder(base.CreateCommandString());

			command.AppendLine(string.Format("ProjectId: {0}", projectId.ToString()));
			command.AppendLine(string.Format("ServerId: {0}", serverId.ToString()));
			command.AppendLine(string.Format("DriverId: {0}", driverId.ToString()));
			command.AppendLine(string.Format("GroupId: {0}", groupId.ToString()));
			command.AppendLine(string.Format("LotNumber: {0}", lotNumberStr));
			command.AppendLine(string.Format("LotType: {0}", lotTypeStr));
			// Booleans are written as 1 or 0 rather than True or False.
			if(isAllPeriod)	command.AppendLine("IsAllPeriod: 1");
			else			command.AppendLine("IsAllPeriod: 0");
			// The pattern gives zero-padded year/month/day and a 24-hour clock; in a .NET custom
			// format, '/' and ':' are the current culture's date and time separators.
			command.AppendLine(string.Format("SearchBeginTimeLocal: {0:yyyy/MM/dd HH:mm:ss}",
				searchBeginTimeLocal));
			command.AppendLine(string.Format("SearchEndTimeLocal: {0:yyyy/MM/dd HH:mm:ss}",
				searchEndTimeLocal));
			if(isHitSavingData)	command.AppendLine("IsHitSavingData: 1");
			else				command.AppendLine("IsHitSavingData: 0");
			command.AppendLine(string.Format("ConfigId: {0}", configId));
			if(targetAllSignals) command.AppendLine("TargetAllSignals: 1");
			else				 command.AppendLine("TargetAllSignals: 0");
			command.AppendLine(string.Format("OutputInterval: {0}", outputInterval));
			if (byEachDay) command.AppendLine("ByEachDay: 1");
			else command.AppendLine("ByEachDay: 0");

			command.AppendLine(string.Format("NumberOfRows: {0}", numberOfRows));
			command.AppendLine(string.Format("DispForm: {0}", dispForm));

			// The signal list is sent only when not all signals are targeted; for example {5, 9}
			// adds ShowSignalListNum: 2, then ShowSignalList1: 5 and ShowSignalList2: 9, numbered
			// from 1.
			if (!targetAllSignals)
			{
				command.AppendLine(string.Format("ShowSignalListNum: {0}",
					showSignalList.Length));
				for (int i = 0; i < showSignalList.Length; ++i)
				{
					command.AppendLine(string.Format("ShowSignalList{0}: {1}",
						i + 1,
						showSignalList[i]));
				}

			}

			// CsvEncoding comes last, after the optional signal lines, as a plain integer.
			command.AppendLine(string.Format("CsvEncoding: {0}",
				CsvEncoding));

			return command.ToString();
		}
	}

	/// <summary>
	/// CreateBatchCsvHistData Response Class
	/// </summary>
	public class CreateBatchCsvHistDataResponse : ResponseBase
	{
		/// <summary>
		/// CreateBatchCsvHistDataResultList
		/// </summary>
		public List<string> CreateBatchCsvHistDataResultList
		{
			get { return csvFilePathResultList; }
		}
		
		/// <summary>
		/// Stays null when Status is not 0, since Parse creates the list only on that path.
		/// </summary>
		private	List<string>	csvFilePathResultList;

		internal static CreateBatchCsvHistDataResponse Parse(Dictionary<string, string> dict)
		{
			CreateBatchCsvHistDataResponse res = new CreateBatchCsvHistDataResponse();
			res.ParseBaseItem(dict);

			// Body keys are read only on status 0; any other status leaves just the base items.
			if (res.Status == 0)
			{
				res.csvFilePathResultList = new List<string>();
				string str = string.Empty;
				str = "RecordNum";
				if (!dict.ContainsKey(str))
					throw new ResponseSyntaxErrorException(str);

				// RecordNum must parse as an integer or int.Parse throws; zero or a negative count
				// leaves the list empty.
				int recordNum = int.Parse(dict[str]);
				// Keys are numbered from 1: RecordNum 2 reads CsvFilePath1 and then CsvFilePath2,
				// and the list keeps that order.
				for (int i = 1; i <= recordNum; i++)
				{
					string suffix = i.ToString();
					string q = CsvFilePathData.Parse(dict, suffix);
					res.csvFilePathResultList.Add(q);
				}
			}

			return res;
		}
	}

	/// <summary>
	/// Stateless helper that pulls one numbered path out of the response dictionary.
	/// </summary>
	public class CsvFilePathData
	{
		internal static string Parse(Dictionary<string, string> dict,string suffixStr)
		{
			string tmpStr = null;

			tmpStr = GetString(dict, "CsvFilePath" + suffixStr);

			return tmpStr;
		}
		/// <summary>
		/// A missing key throws ResponseSyntaxErrorException naming that key, so one absent path
		/// aborts the whole parse instead of yielding a partial list.
		/// </summary>
		internal static string GetString(Dictionary<string, string> dict, string key)
		{
			if (!dict.ContainsKey(key))
				throw new ResponseSyntaxErrorException(key);

			return dict[key];
		}

	}

}
