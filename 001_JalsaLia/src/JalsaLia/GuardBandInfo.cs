namespace Talsaro.App.Common
{
	/// <summary>
	/// ガードバンド総合情報
	/// </summary>
  public class GuardBandInfo
	{
		/// <summary>
		/// 下地グラフ名称
		/// </summary>
		public string BaseGraphName { get; set; }

		/// <summary>
		/// 基本グラフ情報
		/// </summary>
		public BaseGraphInfo BaseGraphInfo { get; set; }

		/// <summary>
		/// トリガを付与する下地グラフのepxl上のindex番号
		/// </summary>
		public int TriggerIndex { get; set; }

		/// <summary>
		/// トリガを付与する下地グラフのトリガ実態(xml)のindex番号
		/// </summary>
		public int TriggerId { get; set; }

		/// <summary>
		/// トリガ条件
		/// </summary>
		public int TriggerCondition { get; set; }

		/// <summary>
		/// トリガ判定値
		/// </summary>
		public double TriggerValue { get; set; }

		// GUARDBAND_INFO_ADD #4666#note-77 ビューワかエンジニアか (Engineer : false  Viewer : true)
		// ビューワのみプロジェクトに沿ったフォルダにファイル保存
		public bool IsViewer {get; set;}

		/// <summary>
		/// DB登録用のアラームID
		/// </summary>
		public int AlarmId { get; set; } = -1;

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns>cloneデータ</returns>
		public GuardBandInfo Clone()
		{
			// BaseGraphInfo must be set, since its Clone is called here and a null throws. All
			// other members are value types or strings and are copied as they are.
			GuardBandInfo cloned = new GuardBandInfo()
			{
				TriggerCondition = this.TriggerCondition,
				TriggerIndex = this.TriggerIndex,
				TriggerId = this.TriggerId,
				TriggerValue = this.TriggerValue,
				BaseGraphName = this.BaseGraphName,
				AlarmId = this.AlarmId,
				IsViewer = this.IsViewer,
				BaseGraphInfo = this.BaseGraphInfo.Clone(),
			};
			return cloned;
		}
	}
}
