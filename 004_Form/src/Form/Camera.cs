/*
 * Ties a Unity component's lifetime to the converter's camera callbacks. Awake hands OnUpdate to
 * Converter.Manager.AttachCamera and then runs it once, and OnDestroy hands the same method to
 * DetachCamera. OnUpdate does nothing here, so the real work comes from subclasses that override
 * it.
 */
using System;
using UnityEngine;

namespace Form {

  /// <summary>
  /// カメラ
  /// </summary>
  public class Camera : MonoBehaviour {

    #region Function

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake() {

      // 自身のメソッド名
      var self = name + ".Camera.Awake()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      // 変換
      var converter = Singleton.Template<Converter.Manager>.Instance;

      try {

        // postscript is set before each step so that, if the step throws, the catch logs which
        // step failed along with the message.
        postscript = "Converter.Manager.AttachCamera():OnUpdate";

        // 追加：処理
        converter.AttachCamera(OnUpdate);

        // ログ出力
        output.Output(Transfer.Logging.Level.Information, self + "," + postscript);

        // Running OnUpdate once right away applies the current format without waiting for the
        // converter to call back.
        postscript = "OnUpdate()";

        // 処理
        OnUpdate();
      }
      catch (Exception err) {

        postscript += "," + err.Message;

        // ログ出力
        output.Output(Transfer.Logging.Level.Error, self + "," + postscript);
      }
    }

    /// <summary>
    /// 破棄
    /// </summary>
    private void OnDestroy() {

      // 自身のメソッド名
      var self = name + ".Camera.OnDestroy()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      // 変換
      var converter = Singleton.Template<Converter.Manager>.Instance;

      try {

        // This passes a new delegate for the same instance and method, and it compares equal to
        // the one attached in Awake.
        postscript = "Converter.Manager.DetachCamera():OnUpdate";

        // 削除：処理
        converter.DetachCamera(OnUpdate);

        // ログ出力
        output.Output(Transfer.Logging.Level.Information, self + "," + postscript);
      }
      catch (Exception err) {

        postscript += "," + err.Message;

        // ログ出力
        output.Output(Transfer.Logging.Level.Error, self + "," + postscript);
      }
    }

    /// <summary>
    /// 書式更新
    /// </summary>
    protected virtual void OnUpdate() {
    }

    #endregion
  }
}
