using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace Talsaro.App.Common
{
    #region MONITOR_CAMERA_STRUCT (MonitorConfig.cs)

    /// <summary>
    /// XProtect 또는 DVRMS 카메라 정보구조체
    /// </summary>
    public struct MonitorCamera
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id;

        /// <summary>
        /// 그룹ID
        /// </summary>
        public int GroupId;

        /// <summary>
        /// 장비타입
        /// </summary>
        public Define.SpecifyType Type;

        /// <summary>
        /// 장비의 대해서만 정보를 전하므로 스파이럴 채널에 대한 Device ID 정보만 사용함.
        /// </summary>
        public string StrCameraId;

        /// <summary>
        /// 스파이럴 채널에 대한 signal ID정보
        /// </summary>
        public string StrSignalId;

        /// <summary>
        /// 스파이럴 채널에 대한 alarm ID정보
        /// </summary>
        public string StrAlarmId;
    }

    #endregion

    #region MONITOR_SLIDEVIEW_DATA (MonitorConfig.cs)

    /// <summary>
    /// XProtectSlideView에서 얻어온 이미지 정보 컨테이너
    /// </summary>
    public struct XProtectCameraInfo
    {
        /// <summary>
        /// 파일명
        /// </summary>
        public string FileName;

        /// <summary>
        /// 파일 문자열 데이터
        /// </summary>
        public string Value;
    }

    #endregion
}
