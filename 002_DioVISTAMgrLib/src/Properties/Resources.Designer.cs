namespace DioVISTAMgrLib.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DioVISTAMgrLib.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース クラスを使用して、すべての資源検索に対して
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
        ///   DioVISTAMgr ローカライズされた文字列を検索します。
        /// </summary>
        internal static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   認証中です。 ライセンスキー以外の情報は送信されることはありません。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string Authenticating {
            get {
                return ResourceManager.GetString("Authenticating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   認証中にエラーが発生しました。 通信可能な状態か確認し、再度認証を行ってください。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string AuthenticationErrorOccured {
            get {
                return ResourceManager.GetString("AuthenticationErrorOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   認証に失敗しました。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string AuthenticationFailed {
            get {
                return ResourceManager.GetString("AuthenticationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   認証が必要です。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string AuthenticationRequired {
            get {
                return ResourceManager.GetString("AuthenticationRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   他のライセンスキーで認証された状態で、認証することはできません。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string ConnectedSimultaneously {
            get {
                return ResourceManager.GetString("ConnectedSimultaneously", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続に失敗しました。 通信可能な状態か確認し、再度接続を行ってください。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string ConnectError {
            get {
                return ResourceManager.GetString("ConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スレッドの作成に失敗しました。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string CreateThreadFailed {
            get {
                return ResourceManager.GetString("CreateThreadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (アイコン) に類似したローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon DimmedDioVISTA {
            get {
                object obj = ResourceManager.GetObject("DimmedDioVISTA", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   (アイコン) に類似したローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon DioVISTA {
            get {
                object obj = ResourceManager.GetObject("DioVISTA", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   HTTP エラー が発生しました。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string HttpError {
            get {
                return ResourceManager.GetString("HttpError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   内部エラー が発生しました。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライセンスの有効期限が切れています。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string LicenseExpired {
            get {
                return ResourceManager.GetString("LicenseExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   同時アクセス制限数を超えているため使用できません。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string LicenseLocked {
            get {
                return ResourceManager.GetString("LicenseLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロキシの認証が必要です。 {0} が認証を要求しています。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string ProxyAuthenticationRequired {
            get {
                return ResourceManager.GetString("ProxyAuthenticationRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバーエラー が発生しました。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string ServerError {
            get {
                return ResourceManager.GetString("ServerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不明なエラー が発生しました。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未登録のユーザーです。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string UnknownUser {
            get {
                return ResourceManager.GetString("UnknownUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザーによって操作が取り消されました。 ローカライズされた文字列を検索します。
        /// </summary>
        internal static string UserCancelled {
            get {
                return ResourceManager.GetString("UserCancelled", resourceCulture);
            }
        }
    }
}
