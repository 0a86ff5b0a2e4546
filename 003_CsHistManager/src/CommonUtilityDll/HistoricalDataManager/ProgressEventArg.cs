using System;

namespace Talsaro.App.HistManager
{
	/// <summary>
	/// Progress bar range and position; nothing here keeps CurrentValue between Min and Max.
	/// </summary>
	public class ProgressEventArg : EventArgs
	{
		/// <summary>
		/// プログレスバー最小値
		/// </summary>
		public int Min { get; set; }

		/// <summary>
		/// プログレスバー最大値
		/// </summary>
		public int Max { get; set; }

		/// <summary>
		/// プログレスバー現在値
		/// </summary>
		public int CurrentValue { get; set; }
	}
}
