/*
 * Performs license activation through the certification library and turns its reply into an
 * AuthenticateResult. SoftwareAuthentication builds a request from the activation code,
 * application name, version and every product code, then sends it in one Activation call whose
 * reply is used directly. It copies that reply into the caller's result, logs it and sets a
 * localized error message; success means ErrorCode 0. The dev flag set at construction only
 * redirects the request to a development endpoint.
 */
using CertificationWrapper;
using CertificationWrapper.Parameter;
using CertificationWrapper.Result;

using System;
using System.Collections.Generic;

namespace FOCUSLE.Util
{
    public class Authenticator : IAuthenticator
    {
        readonly private bool _dev;
        private ILogger _logger;

        public Authenticator(ILogger logger, bool dev = false)
        {
            _logger = logger;
            _dev = dev;
        }

        /// <summary>
        /// The caller supplies result and reads every detail from it afterwards; the boolean only
        /// says whether ErrorCode was 0.
        /// </summary>
        public bool SoftwareAuthentication(string activation_code, string software_version, AuthenticateResult result)
        {
            var request = new CertificationWrapper.Parameter.Information
            {
                ActivationCode = activation_code,
                SoftwareName = AppCommon.AppName,
                SoftwareVersion = software_version,
                ProductCodes = new List<int>(),
            };

            if (_dev)
            {
                // 開発用のAWS DEV を利用する場合
                request.RestApiURL = "https://auth-dev.example/dev/software_authentication";
            }

            _logger.Debug("SoftwareAuthentication,SoftwareVersion:" + request.SoftwareVersion);

            // Every EnumProductCode value is sent, so adding a value to that enum changes the
            // request.
            foreach (EnumProductCode item in Enum.GetValues(typeof(EnumProductCode)))
            {
                request.ProductCodes.Add((int)item);
            }

            CertificationWrapper.Result.Information information = new Interface().Activation(request);
            result.ErrorCode = information.ErrorCode;
            result.DesignatedSoftwareVersion = information.DesignatedSoftwareVersion;
            result.Notification = information.Notification;
            result.Software = information.Software;
            result.LogOptions = information.LogOptions;
            result.CustomerPageURL = information.CustomerPageUrl;

            _logger.Debug("SoftwareAuthentication,ErrorCode:" + result.ErrorCode.ToString());
            _logger.Debug("SoftwareAuthentication,DesignatedSoftwareVersion:" + result.DesignatedSoftwareVersion);
            _logger.Debug("SoftwareAuthentication,Notification:" + result.Notification);
            _logger.Debug("SoftwareAuthentication,Software.Length:" + result.Software.Length.ToString());

            foreach (var item in result.Software)
            {
                _logger.Debug("SoftwareAuthentication,Software:" + item);
            }
            _logger.Debug("SoftwareAuthentication,LogOptions:" + result.LogOptions.ToString());
            _logger.Debug("SoftwareAuthentication,CustomerPageURL:" + result.CustomerPageURL);

            // Must run after ErrorCode and DesignatedSoftwareVersion are copied, since the message
            // is built from them.
            UpdateAuthenticationErrorMessage(result);

            return (result.ErrorCode == 0);
        }

        //
        // ライセンス認証を行う
        //   true: 成功
        //   false: 失敗
        //
        public bool Authenticate(string activation_code, string software_version, AuthenticateResult result)
        {
            bool success = true;
            // Adds nothing beyond SoftwareAuthentication; the result object is filled the same
            // way.
            if (!SoftwareAuthentication(activation_code, software_version, result))
            {
                success = false;
            }

            return success;
        }

        //
        // 認証エラーコードからログイン画面に表示するエラーメッセージを決定
        //
        private void UpdateAuthenticationErrorMessage(AuthenticateResult result)
        {
            // Each branch formats a language resource with the code as {0}; if the resource reads
            // PC changed ({0}), code 62 gives PC changed (62). A missing resource comes back as
            // its bracketed key, such as [AUTH_ERR_INTERNAL], which has no placeholder and so is
            // shown unchanged.
            switch (result.ErrorCode)
            {
                // 認証成功
                case 0:
                    result.ErrorMessage = "Success";
                    break;

                // アクティベーションコードが不正です
                case 11:
                case 21:
                case 41:
                case 42:
                    result.ErrorMessage = string.Format(LanguageManager.Instance.GetString("AUTH_ERR_INVALID_ACTIVATIONCODE"), result.ErrorCode);
                    break;


                // ネットワーク環境の確認をお願いします
                case 31:
                case 61:
                case 12:
                case 13:
                case 22:
                case 51:
                case 52:
                case 53:
                case 71:
                case 999:
                    result.ErrorMessage = string.Format(LanguageManager.Instance.GetString("AUTH_ERR_INTERNAL"), result.ErrorCode);
                    break;

                // PCが変更されました
                case 62:
                case 63:
                case 65:
                    result.ErrorMessage = string.Format(LanguageManager.Instance.GetString("AUTH_ERR_PC_CHANGED"), result.ErrorCode);
                    break;

                // 最新バージョンではありません
                case 64:
                    // Only this message takes a second argument, {1}, filled with the version the
                    // server designates.
                    string MSG_AUTH_ERR_LOW_VERSION = LanguageManager.Instance.GetString("AUTH_ERR_LOW_VERSION");
                    result.ErrorMessage = string.Format(MSG_AUTH_ERR_LOW_VERSION,
                        result.ErrorCode,
                        result.DesignatedSoftwareVersion);
                    break;

                // Any code not listed, including negative ones, gets the same internal-error
                // message as the network group.
                default:
                    result.ErrorMessage = string.Format(LanguageManager.Instance.GetString("AUTH_ERR_INTERNAL"), result.ErrorCode);
                    break;
            }
        }
    }
}
