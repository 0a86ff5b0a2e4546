/*
 * Holds the parameters of a GetProjectConfig request and turns them into request text. The
 * constructor sets the command name and the request type, and six setters fill the fields.
 * CreateCommandString appends one "Key: value" line per field after the base text. Unlike the
 * history requests, it derives from RequestBase.
 */
using System.Text;
using Talsaro.App.DaldaVik;

namespace Talsaro.App.EvreRel
{
    /// <summary>プロジェクト設定取得 要求</summary>
    public class GetProjectConfigRequest : RequestBase
    {
        /// <summary>設定ID</summary>
        private string _settingId;
        /// <summary>レスポンスタイプ</summary>
        private ResponseTypeEnum _responseType;
        /// <summary>サーバーコンフィグID</summary>
        private string _serverId;
        /// <summary>ドライバーコンフィグID</summary>
        private string _driverId;
        /// <summary>グループID</summary>
        private string _groupId;
        /// <summary>エンコード設定</summary>
        private int _isUnicode;

        /// <summary>構築子</summary>
        public GetProjectConfigRequest()
        {
            // The command name and type go into fields inherited from RequestBase, so every
            // instance starts out labelled as a GetProjectConfig request.
            this._command = "GetProjectConfig";
            this._type = CommandType.Request;
        }

        /// <summary>設定ID</summary>
        public string SettingId
        {
            get { return this._settingId; }
            set { this._settingId = value; }
        }

        /// <summary>レスポンスタイプ</summary>
        public ResponseTypeEnum ResponseType
        {
            get { return this._responseType; }
            set { this._responseType = value; }
        }

        /// <summary>サーバーコンフィグID</summary>
        public string ServerId
        {
            get { return this._serverId; }
            set { this._serverId = value; }
        }

        /// <summary>ドライバーコンフィグID</summary>
        public string DriverId
        {
            get { return this._driverId; }
            set { this._driverId = value; }
        }

        /// <summary>グループID</summary>
        public string GroupId
        {
            get { return this._groupId; }
            set { this._groupId = value; }
        }

        /// <summary>エンコード設定</summary>
        public int IsUnicode
        {
            get { return this._isUnicode; }
            set { this._isUnicode = value; }
        }

        /// <summary>要求文字列の生成</summary>
        /// <returns>要求文字列</returns>
        internal override string CreateCommandString()
        {
            // The string fields start as null, and string.Format writes a null argument as an
            // empty string, so an unset ID gives a line such as "ServerId: " rather than an
            // exception.
            StringBuilder builder = new StringBuilder(base.CreateCommandString());
            builder.AppendLine
            (
                string.Format
                (
                    "SettingId: {0}", this._settingId
                )
            );
            // The enum is cast to int, so its numeric value is sent instead of its member name.
            builder.AppendLine
            (
                string.Format
                (
                    "ResponseType: {0}", (int)this._responseType
                )
            );
            builder.AppendLine
            (
                string.Format
                (
                    "ServerId: {0}", this._serverId
                )
            );
            builder.AppendLine
            (
                string.Format
                (
                    "DriverId: {0}", this._driverId
                )
            );
            builder.AppendLine
            (
                string.Format
                (
                    "GroupId: {0}", this._groupId
                )
            );
            // IsUnicode is written as the raw integer; GetProjectConfigResponse.Parse takes its
            // own encoding argument, in which 0 selects Shift_JIS and any other value selects
            // UTF-8.
            builder.AppendLine
            (
                string.Format
                (
                    "IsUnicode: {0}", this._isUnicode
                )
            );
            return builder.ToString();
        }
    }
}
