namespace Talsaro.App.Common {
    /// <summary>
    /// カメラビューアとの通信で利用する独自プロトコルの定義
    /// </summary>
    public class CameraViewerCommand {
        /// <summary>
        /// DGV_PARAM：右
        /// </summary>
        public const int DGV_PARAM_PTZ_Right = 0;

        /// <summary>
        /// DGV_PARAM：左
        /// </summary>
        public const int DGV_PARAM_PTZ_Left = 1;

        /// <summary>
        /// DGV_PARAM：上
        /// </summary>
        public const int DGV_PARAM_PTZ_Up = 2;

        /// <summary>
        /// DGV_PARAM：下
        /// </summary>
        public const int DGV_PARAM_PTZ_Down = 3;

        /// <summary>
        /// DGV_PARAM：左上
        /// </summary>
        public const int DGV_PARAM_PTZ_LeftUp = 4;

        /// <summary>
        /// DGV_PARAM：左下
        /// </summary>
        public const int DGV_PARAM_PTZ_LeftDown = 5;

        /// <summary>
        /// DGV_PARAM：右上
        /// </summary>
        public const int DGV_PARAM_PTZ_RightUp = 6;

        /// <summary>
        /// DGV_PARAM：右下
        /// </summary>
        public const int DGV_PARAM_PTZ_RightDown = 7;

        /// <summary>
        /// DGV_PARAM：ズームイン
        /// </summary>
        public const int DGV_PARAM_PTZ_ZoomIn = 8;

        /// <summary>
        /// DGV_PARAM：ズームアウト
        /// </summary>
        public const int DGV_PARAM_PTZ_ZoomOut = 9;

        /// <summary>
        /// DGV_PARAM：ピント（近）
        /// </summary>
        public const int DGV_PARAM_PTZ_FocusNear = 10;

        /// <summary>
        /// DGV_PARAM：ピント（遠）
        /// </summary>
        public const int DGV_PARAM_PTZ_FocusFar = 11;

        /// <summary>
        /// DGV_PARAM：絞り（開）
        /// </summary>
        public const int DGV_PARAM_PTZ_IrisOpen = 12;

        /// <summary>
        /// DGV_PARAM：絞り（閉）
        /// </summary>
        public const int DGV_PARAM_PTZ_IrisClose = 13;

        /// <summary>
        /// DGV_COMMAND、DGV_MESSAGEの基準値
        /// </summary>
        public const int CAMERA_START = 0x8000;

        /////////////////////////////////////////////////
        // DGV_COMMAND定義
        /////////////////////////////////////////////////

        /// <summary>
        /// DGV_COMMAND：ライブ再生
        /// </summary>
        public const int DGV_MSG_LIVE_PLAY = 0x8064;

        /// <summary>
        /// DGV_COMMAND：再生停止
        /// </summary>
        public const int DGV_MSG_PLAY_STOP = 0x8082;

        /// <summary>
        /// DGV_COMMAND：PLAY ： 再生
        /// </summary>
        public const int DGV_MSG_REC_PLAY = 0x806E;

        /// <summary>
        /// DGV_COMMAND：PLAY ： 一時停止
        /// </summary>
        public const int DGV_MSG_REC_PAUSE = 0x806F;

        /// <summary>
        /// DGV_COMMAND：PLAY ： シーク
        /// </summary>
        public const int DGV_MSG_REC_SEEK = 0x8070;

        /// <summary>
        /// DGV_COMMAND：PLAY ： 倍速
        /// </summary>
        public const int DGV_MSG_REC_PLAY_FAST = 0x8071;

        /// <summary>
        /// DGV_COMMAND：PLAY ： コマ送り
        /// </summary>
        public const int DGV_MSG_REC_PLAY_STEP = 0x8072;

        /// <summary>
        /// DGV_COMMAND：PLAYREV ： 逆再生
        /// </summary>
        public const int DGV_MSG_REC_PLAYREV = 0x8078;

        /// <summary>
        /// DGV_COMMAND：PLAYREV ： 倍速
        /// </summary>
        public const int DGV_MSG_REC_PLAYREV_FAST = 0x8079;

        /// <summary>
        /// DGV_COMMAND：PLAYREV ： コマ送り
        /// </summary>
        public const int DGV_MSG_REC_PLAYREV_STEP = 0x807A;

        /// <summary>
        /// DGV_COMMAND：カメラ状態取得
        /// </summary>
        public const int DGV_MSG_GET_STATUS = 0x812C;

        /// <summary>
        /// DGV_COMMAND：PTZ操作開始
        /// </summary>
        public const int DGV_MSG_START_PTZ = 0x8136;

        /// <summary>
        /// DGV_COMMAND：PTZ操作終了
        /// </summary>
        public const int DGV_MSG_STOP_PTZ = 0x8137;

        /// <summary>
        /// DGV_COMMAND：画面補正
        /// </summary>
        public const int DGV_MSG_FIT_VIEW = 0x8141;

        /// <summary>
        /// DGV_COMMAND： 拡大
        /// </summary>
        public const int DGV_MSG_ZOOMIN_VIEW = 0x814A;

        /// <summary>
        /// DGV_COMMAND： 縮小
        /// </summary>
        public const int DGV_MSG_ZOOMOUT_VIEW = 0x814B;

        /// <summary>
        /// DGV_COMMAND： 移動開始
        /// </summary>
        public const int DGV_MSG_MOVE_START = 0x8154;

        /// <summary>
        /// DGV_COMMAND： 移動終了
        /// </summary>
        public const int DGV_MSG_MOVE_STOP = 0x8155;

        /// <summary>
        /// DGV_COMMAND：PTZ領域表示
        /// </summary>
        public const int DGV_MSG_PTZ_VIEW = 0x815E;

        /// <summary>
        /// DGV_COMMAND： 表示モード
        /// </summary>
        public const int DGV_MSG_DISPLAY_MODE = 0x8168;

        /// <summary>
        /// DGV_COMMAND： カメラを開く
        /// </summary>
        public const int DGV_MSG_CAM_OPEN = 0x8190;

        /// <summary>
        /// DGV_COMMAND： カメラを閉じる
        /// </summary>
        public const int DGV_MSG_CAM_CLOSE = 0x8191;

        /// <summary>
        /// DGV_COMMAND： ファイルを開く
        /// </summary>
        public const int DGV_MSG_FILE_OPEN = 0x819A;

        /// <summary>
        /// DGV_COMMAND： ファイルを閉じる
        /// </summary>
        public const int DGV_MSG_FILE_CLOSE = 0x819B;

        /// <summary>
        /// DGV_COMMAND： 画面保存
        /// </summary>
        public const int DGV_MSG_SAVE_IMAGE = 0x81A4;

        /// <summary>
        /// DGV_COMMAND： 動画保存先
        /// </summary>
        public const int DGV_MSG_SAVE_VIDEO_DIR = 0x81AE;

        /// <summary>
        /// DGV_COMMAND： 画像保存先
        /// </summary>
        public const int DGV_MSG_SAVE_IMAGE_DIR = 0x81AF;

        /// <summary>
        /// DGV_COMMAND： 保存開始位置
        /// </summary>
        public const int DGV_MSG_SAVE_TOP_POS = 0x81B8;

        /// <summary>
        /// DGV_COMMAND： 保存終了位置
        /// </summary>
        public const int DGV_MSG_SAVE_END_POS = 0x81B9;

        /// <summary>
        /// DGV_COMMAND： 保存開始
        /// </summary>
        public const int DGV_MSG_SAVE_START = 0x81C2;

        /// <summary>
        /// DGV_COMMAND： 保存終了
        /// </summary>
        public const int DGV_MSG_SAVE_END = 0x81C3;

        /// <summary>
        /// DGV_COMMAND： 映像のみ
        /// </summary>
        public const int DGV_MSG_JUST_SCREEN = 0x81CC;
        /// <summary>
        /// DGV_COMMAND： カメラ変更
        /// </summary>
        public const int DGV_MSG_CAM_CHANGE = 0x81D6;

        /// <summary>
        /// DGV_COMMAND： カメラ アラート
        /// </summary>
        public const int DGV_MSG_CAM_ALERT = 0x81E0;

        /////////////////////////////////////////////////
        // DGV_MESSAGE定義
        /////////////////////////////////////////////////

        /// <summary>
        /// DGV_MESSAGE：ACK_OK
        /// </summary>
        public const int DGV_ACK_OK = 0x80C8;

        /// <summary>
        /// DGV_MESSAGE：ACK_NG
        /// </summary>
        public const int DGV_ACK_NG = 0x80C9;

        /// <summary>
        /// DGV_MESSAGE：ステータス
        /// </summary>
        public const int DGV_MSG_STATUS = 0x80D2;

        /// <summary>
        /// DGV_MESSAGE：タイムスタンプ
        /// </summary>
        public const int DGV_MSG_TIMESTAMP = 0x80DC;

        /// <summary>
        /// DGV_MESSAGE：PLAY動作中のエラー通知
        /// </summary>
        public const int DGV_MSG_PLAY_ERROR = 0x80E6;

        /// <summary>
        /// DGV_MESSAGE：SAVE保存完了
        /// </summary>
        public const int DGV_MSG_SAVE_SUCCESS = 0x80F0;

        /// <summary>
        /// DGV_MESSAGE：SAVE保存失敗
        /// </summary>
        public const int DGV_MSG_SAVE_ERROR = 0x80F1;

        /// <summary>
        /// DGV_MESSAGE：SAVE保存警告
        /// </summary>
        public const int DGV_MSG_SAVE_WARNING = 0x80F2;

        /// <summary>
        /// DGV_MESSAGE：フォーカス
        /// </summary>
        public const int DGV_MSG_FOCUS_VIEW = 0x80FA;

        /// <summary>
        /// DGV_MESSAGE：拡大表示
        /// </summary>
        public const int DGV_MSG_ENLARGED = 0x8104;

        /// <summary>
        /// DGV_MESSAGE：スプリッター固定
        /// </summary>
        public const int DGV_MSG_SPLITTERFIXED = 0x8105;

        /// <summary>
        /// Only constants are held here, so instantiation is blocked. DGV_PARAM values 0 to 13 pick
        /// a PTZ, zoom, focus or iris action and sit in their own small range, apart from the
        /// codes. Every DGV_COMMAND and DGV_MESSAGE code is at or above CAMERA_START, 0x8000. The
        /// two kinds are interleaved rather than kept in separate blocks. For example, DGV_ACK_OK,
        /// 0x80C8, falls between DGV_MSG_REC_PLAYREV_STEP, 0x807A, and DGV_MSG_GET_STATUS, 0x812C,
        /// so a value's range alone does not tell a command from a message. Paired actions use
        /// adjacent values, such as PTZ start 0x8136 and stop 0x8137. Each value must match what
        /// the camera viewer sends and expects. A new code needs a number that no other constant in
        /// either list already uses.
        /// </summary>
        private CameraViewerCommand() {
        }
    }
}
