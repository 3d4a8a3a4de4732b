using System;

namespace DioVISTAMgrLib.Auths
{
    /// <summary>
    /// 認証例外クラス
    /// </summary>
    class UnauthorizedException : Exception
    {
        /// <summary>
        /// 認証状態
        /// </summary>
        public AuthStatus AuthStatus { get; } = AuthStatus.Undefined;
        /// <summary>
        /// デフォルトのインスタンス
        /// </summary>
        public static readonly UnauthorizedException Default = new UnauthorizedException(AuthStatus.AuthorizationError);

        /// <summary>
        /// UnauthorizedException インスタンスを初期化します。
        /// </summary>
        public UnauthorizedException()
        { }

        /// <summary>
        /// UnauthorizedException インスタンスを初期化します。
        /// </summary>
        /// <param name="authStatus">認証状態。</param>
        public UnauthorizedException(AuthStatus authStatus)
            : this(authStatus, innerException: null)
        { }

        /// <summary>
        /// UnauthorizedException インスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラー情報を説明するメッセージ。</param>
        public UnauthorizedException(string message)
            : base(message)
        { }

        /// <summary>
        /// UnauthorizedException インスタンスを初期化します。
        /// </summary>
        /// <param name="authStatus">認証状態。</param>
        /// <param name="innerException">この例外を発生させた原因となった例外を参照します。</param>
        public UnauthorizedException(AuthStatus authStatus, Exception innerException)
            : base(WebAuth.GetMessageText(authStatus), innerException)
        {
            // The message comes from the status through GetMessageText; only the constructors that
            // take an AuthStatus set AuthStatus, and the others leave it Undefined.
            this.AuthStatus = authStatus;
        }

        /// <summary>
        /// UnauthorizedException インスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラー情報を説明するメッセージ。</param>
        /// <param name="innerException">この例外を発生させた原因となった例外を参照します。</param>
        public UnauthorizedException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
