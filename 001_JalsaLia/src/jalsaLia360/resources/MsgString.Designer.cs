namespace JalsaLia.Message {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder という
    // クラスをツールの ResGen または Visual Studio を介して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MsgString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MsgString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JalsaLia.Message.MsgString", typeof(MsgString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   「hide」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAM_SLIDER_HIDE_LBL {
            get {
                return ResourceManager.GetString("CAM_SLIDER_HIDE_LBL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「show」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAM_SLIDER_SHOW_LBL {
            get {
                return ResourceManager.GetString("CAM_SLIDER_SHOW_LBL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「bottom」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAMERA_LAYOUT_BOTTOM {
            get {
                return ResourceManager.GetString("CAMERA_LAYOUT_BOTTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「配置の指定が不正です。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAMERA_LAYOUT_INVALID_MSG {
            get {
                return ResourceManager.GetString("CAMERA_LAYOUT_INVALID_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「left」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAMERA_LAYOUT_LEFT {
            get {
                return ResourceManager.GetString("CAMERA_LAYOUT_LEFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「right」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAMERA_LAYOUT_RIGHT {
            get {
                return ResourceManager.GetString("CAMERA_LAYOUT_RIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「top」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAMERA_LAYOUT_TOP {
            get {
                return ResourceManager.GetString("CAMERA_LAYOUT_TOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「upperleft」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAMERA_LAYOUT_UPPERLEFT {
            get {
                return ResourceManager.GetString("CAMERA_LAYOUT_UPPERLEFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「カメラの選択が不正です。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CAMERA_SELECT_INVALID_MSG {
            get {
                return ResourceManager.GetString("CAMERA_SELECT_INVALID_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「10M/100M 接続」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CSGL_DSP_ETHERNET_DIRECT {
            get {
                return ResourceManager.GetString("CSGL_DSP_ETHERNET_DIRECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「他システム接続」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CSGL_DSP_OTHER_CONNECTION {
            get {
                return ResourceManager.GetString("CSGL_DSP_OTHER_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「シリアル (RS-232) 接続」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CSGL_DSP_SERIAL {
            get {
                return ResourceManager.GetString("CSGL_DSP_SERIAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「USB 接続」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CSGL_DSP_USB {
            get {
                return ResourceManager.GetString("CSGL_DSP_USB", resourceCulture);
            }
        }
        
        internal static string CSGL_GXW3_VERSION_INVALID {
            get {
                return ResourceManager.GetString("CSGL_GXW3_VERSION_INVALID", resourceCulture);
            }
        }
        
        internal static string CSGL_PLC_SETTING_TITLE_IQF {
            get {
                return ResourceManager.GetString("CSGL_PLC_SETTING_TITLE_IQF", resourceCulture);
            }
        }
        
        internal static string CSGL_SETTING_CHANGE_MSG {
            get {
                return ResourceManager.GetString("CSGL_SETTING_CHANGE_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0} が未入力です。入力してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CSGL_VALUE_BLANK_MSG {
            get {
                return ResourceManager.GetString("CSGL_VALUE_BLANK_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0} は 桁数をオーバーしています。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CSGL_VALUE_OVER_MSG {
            get {
                return ResourceManager.GetString("CSGL_VALUE_OVER_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「収集中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LIVECHECK_LABEL_COLLECTING {
            get {
                return ResourceManager.GetString("LIVECHECK_LABEL_COLLECTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「未発生」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LIVECHECK_LABEL_NOTOCCUR {
            get {
                return ResourceManager.GetString("LIVECHECK_LABEL_NOTOCCUR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「アラーム発生中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LIVECHECK_LABEL_OCCURRING {
            get {
                return ResourceManager.GetString("LIVECHECK_LABEL_OCCURRING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「停止中」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LIVECHECK_LABEL_STOP {
            get {
                return ResourceManager.GetString("LIVECHECK_LABEL_STOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「データ収集」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LIVECHECK_TARGET_DATA_COLLECTION {
            get {
                return ResourceManager.GetString("LIVECHECK_TARGET_DATA_COLLECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「強アラームレベル」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LIVECHECK_TARGET_HEAVY_ALARM {
            get {
                return ResourceManager.GetString("LIVECHECK_TARGET_HEAVY_ALARM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「弱アラームレベル」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LIVECHECK_TARGET_LIGHT_ALARM {
            get {
                return ResourceManager.GetString("LIVECHECK_TARGET_LIGHT_ALARM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CPU との接続に失敗しました。別のパソコン / ラダーツールから CPU にアクセスしていないか確認してください。CPU リセット動作確認後の場合、Ctrl キーを押しながら [確認] ボタンをクリックするとチャネル番号設定はパスできます。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MELSEC_CONNECT_ERR_MSG {
            get {
                return ResourceManager.GetString("MELSEC_CONNECT_ERR_MSG", resourceCulture);
            }
        }
        
        internal static string PLOT_KESSOKU_LABEL {
            get {
                return ResourceManager.GetString("PLOT_KESSOKU_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「一致する」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string REGEX_MATCH {
            get {
                return ResourceManager.GetString("REGEX_MATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「一致しない」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string REGEX_NOT_MATCH {
            get {
                return ResourceManager.GetString("REGEX_NOT_MATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「最後に使用した ネットワーク/チャンネル/ステーション の値で CPU との接続を試みました。このフォームが表示されたら値を確認して接続診断してください。正しい PLC User Program が書き込まれているか確認してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SHOW_MELSEC_CONNECT_FORM_MSG {
            get {
                return ResourceManager.GetString("SHOW_MELSEC_CONNECT_FORM_MSG", resourceCulture);
            }
        }
    }
}
