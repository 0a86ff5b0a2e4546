/*
 * Holds one monitor's display settings and an ordered list of MonitorCamera entries, which callers
 * fill with AddMonitorCamera or through the public list and read back by position. Clone copies
 * the settings and gives the copy its own camera list.
 */
using System.Collections.Generic;

namespace Talsaro.App.Common
{
	/// <summary>
	/// モニタ設定クラスです。
	/// </summary>
	public class MonitorConfig
	{
		public MonitorConfig()
		{
		}

		/// <summary>
		/// 親ドライバ設定を取得または設定します。
		/// </summary>
		/// <returns>親ドライバ設定を返します。</returns>
		public DriverConfig ParentDriverConfig {
			get {
				return parentDriver;
			}
			set {
				parentDriver = value;
			}
		}

		/// <summary>
		/// モニタインデックスを取得または設定します。
		/// </summary>
		/// <returns>モニタインデックスを返します。</returns>
		public int Index {
			get {
				return index;
			}
			set {
				index = value;
			}
		}

		/// <summary>
		/// モニタIDを取得または設定します。
		/// </summary>
		/// <returns>モニタIDを返します。</returns>
		public int MonitorID {
			get {
				return monitorId;
			}
			set {
				monitorId = value;
			}
		}

		/// <summary>
		/// モニタの有効を返します。
		/// </summary>
		/// <returns>モニタの有効を返します。</returns>
		public bool IsEffectiveMonitor {
			get {
				return isEffective;
			}
			set {
				isEffective = value;
			}
		}

		/// <summary>
		/// モニタ名を取得または設定します。
		/// </summary>
		/// <returns>モニタ名を返します。</returns>
		public string MonitorName {
			get {
				return monitorName;
			}
			set {
				monitorName = value;
			}
		}

		/// <summary>
		/// モニタレイアウトを取得または設定します。 
		/// </summary>
		/// <returns>モニタレイアウトを返します。</returns>
		public int MonitorLayout {
			get {
				return monitorLayout;
			}
			set {
				monitorLayout = value;
			}
		}

		/// <summary>
		/// ローテートインターバルを取得または設定します。
		/// </summary>
		/// <returns>タイマを返します。</returns>
		public string SwitchingTime {
			get {
				return switchingTime;
			}
			set {
				switchingTime = value;
			}
		}

		/// <summary>
		/// 設定したカメラ数を取得または設定します。
		/// </summary>
		public int MonitorCameraCount
		{
			get {
				// Counted from monitorCameraSetting, so it reflects cameras added either way.
				return monitorCameraSetting.Count;
			}
			set {
				monitorCameraCount = value;
			}
		}

		/// <summary>
		/// 表示カメラの設定を追加します。
		/// </summary>
		/// <param name="camera">カメラ設定</param>
		public void AddMonitorCamera(MonitorCamera camera)
		{
			monitorCameraSetting.Add(camera);
		}

		/// <summary>
		/// 指定されたインデックスのカメラ設定を返す。
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <returns>カメラ設定</returns>
		/// <remarks>範囲外のインデックスだった場合は空のインスタンスを返す。</remarks>
		public MonitorCamera GetMonitorCameraByIndex(int index)
		{
			MonitorCamera camera = new MonitorCamera();
			// An index at or past the count gives a new MonitorCamera instead of an exception, for
			// example index 4 with four cameras. A negative index throws in the list indexer.
			if(index < MonitorCameraCount)
			{
				camera = monitorCameraSetting[index];
			}
			return camera;
		}

		/// <summary>
		/// 自身を複製して返します。
		/// </summary>
		/// <returns>複製した自身</returns>
		public MonitorConfig Clone()
		{
			MonitorConfig clone = new MonitorConfig();

			clone.ParentDriverConfig = ParentDriverConfig;
			clone.Index = Index;
			clone.MonitorID = MonitorID;
			clone.IsEffectiveMonitor = IsEffectiveMonitor;
			clone.MonitorName = MonitorName;
			clone.MonitorLayout = MonitorLayout;
			clone.SwitchingTime = SwitchingTime;
			clone.MonitorCameraCount = MonitorCameraCount;
			// A new list, so adding or removing cameras on the clone does not change the source's
			// list.
			clone.monitorCameraSetting = new List<MonitorCamera>(monitorCameraSetting);

			return clone;
		}

		public int GetServerId()
		{
			// Needs ParentDriverConfig and its server to be non-null.
			return ParentDriverConfig.ParentServerConfig.ServerId;
		}

		/// <summary>
		/// Public, so callers can change the camera list without AddMonitorCamera.
		/// MonitorCameraCount and GetMonitorCameraByIndex read this same list.
		/// </summary>
		public List<MonitorCamera> monitorCameraSetting = new List<MonitorCamera>();

		private DriverConfig parentDriver;
		private int index;
		private int monitorId;
		private bool isEffective;
		private string monitorName;
		private int monitorLayout;
		private string switchingTime;
		private int monitorCameraCount = -1;
	}
}
