namespace Talsaro.App.EvreRel.Properties {
    using System;
    
    
    /// <summary>
    ///   EvreRel のメッセージ文字列（リソース Talsaro.App.EvreRel.Properties.Resources）
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Talsaro.App.EvreRel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   応答のフィールド {0} がないか、値が不正です。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string RESPONSE_SYNTAX_ERROR_MSG {
            get {
                return ResourceManager.GetString("RESPONSE_SYNTAX_ERROR_MSG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   命令 {0} がエラーを返しました (ステータス {1})。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string STATUS_ERROR_EXCEPTION_MSG {
            get {
                return ResourceManager.GetString("STATUS_ERROR_EXCEPTION_MSG", resourceCulture);
            }
        }
    }
}
