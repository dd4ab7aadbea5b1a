/*
 * Runs the startup sequence when this asset is enabled: it makes the program folder the working
 * directory, reads the settings file, initializes Transfer log output, then loads localization,
 * starts the converter and receiver, configures DOTween and sets the ProjectorManagerStart signal.
 * Each step sits in its own try/catch, so a failure is logged and, from the converter on, reported
 * to Status.Manager with a localized yellow message, while later steps still run. Messages from
 * before Transfer.Initialize are held in a list and written only once initialization has been
 * attempted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;
using DG.Tweening;

[CreateAssetMenu()]
public class StartUp : ScriptableObject
{
	void OnEnable()
	{
		// 現在の関数名、処理内容
		string procedure = $"{nameof(StartUp)}.{nameof(OnEnable)}()";
		// Each try block sets content to the step being attempted before the call that may throw,
		// so the catch can append the exception message to the name of the step that failed.
		string content = "";

		// リストスタック「レベル」と「メッセージ」
		List<(Transfer.Logging.Level level, string message)> stacks = new List<(Transfer.Logging.Level level, string message)>();

		// プログラム起動フォルダーを作業フォルダーに設定
		try
		{
			content = @"AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\'):";
			// TrimEnd removes any trailing backslashes, so C:\App\ becomes C:\App.
			string directory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
			content += directory;

			content = $"{nameof(Directory)}.{nameof(Directory.SetCurrentDirectory)}:{directory}";
			Directory.SetCurrentDirectory(directory);
		}
		catch (Exception exception)
		{
			content = $"{content},{exception.Message}";
			stacks.Add((Transfer.Logging.Level.Error, $"{procedure},{content}"));
		}

		// 設定管理
		Setting.Manager setting = Singleton.Template<Setting.Manager>.Instance;

		// 状態通知管理
		Status.Manager state = Singleton.Template<Status.Manager>.Instance;

		// 状態通知
		state.Update(Status.EnumCategory.Success, "", Color.green);

		// 設定ファイル読込
		try
		{
			content = $"{nameof(Setting)}.{nameof(Setting.Manager)}.{nameof(Setting.Manager.FileRead)}()";
			setting.FileRead();
			stacks.Add((Transfer.Logging.Level.Information, $"{procedure},{content}"));
		}
		catch (Exception exception)
		{
			content = $"{content},{exception.Message}";
			stacks.Add((Transfer.Logging.Level.Error, $"{procedure},{content}"));
		}

		// GetConfiguration is called even if FileRead threw, so the values below come from
		// whatever configuration the manager holds at that point.
		Setting.Manager.Configuration configuration = setting.GetConfiguration();

		// 配信管理
		Transfer.Manager transfer = Singleton.Template<Transfer.Manager>.Instance;

		// 配信管理初期化
		try
		{
			content = $"{nameof(Transfer)}.{nameof(Transfer.Manager)}.{nameof(Transfer.Manager.Initialize)}()";
			content = $"{content},Address:{configuration.TransferAddress}";
			content = $"{content},Port:{configuration.TransferPort}";
			content = $"{content},Level:{configuration.TransferLevel}";
			// Address, port and level are written into content before the call, so a failed
			// Initialize logs the values it was given.
			transfer.Initialize(configuration.TransferAddress, configuration.TransferPort, configuration.TransferLevel);
			stacks.Add((Transfer.Logging.Level.Information, $"{procedure},{content}"));
		}
		catch (Exception exception)
		{
			content = $"{content},{exception.Message}";
			stacks.Add((Transfer.Logging.Level.Error, $"{procedure},{content}"));
		}

		// 退避していたログを排出
		foreach ((Transfer.Logging.Level level, string message) stack in stacks)
		{
			// Writes the buffered messages in the order they were added; from here on every
			// message goes straight to transfer.Output.
			transfer.Output(stack.level, stack.message);
		}

		// 多言語化管理
		Localization.Manager localization = Singleton.Template<Localization.Manager>.Instance;

		// 多言語化管理
		try
		{
			// Used when configuration.Equipment.Language is null or empty; otherwise the
			// configured value is passed to FileRead as the file name.
			string language = @"localizedText_en-US.json";

			if (!String.IsNullOrEmpty(configuration.Equipment.Language))
			{
				language = configuration.Equipment.Language;
			}

			content = $"{nameof(Localization)}.{nameof(Localization.Manager)}.{nameof(Localization.Manager.FileRead)}():{language}";

			localization.FileRead(language);
			transfer.Output(Transfer.Logging.Level.Information, $"{procedure},{content}");
		}
		catch (Exception exception)
		{
			content = $"{content},{exception.Message}";
			transfer.Output(Transfer.Logging.Level.Error, $"{procedure},{content}");
		}

		// プロジェクター制御管理
		Converter.Manager converter = Singleton.Template<Converter.Manager>.Instance;

		// プロジェクター制御管理の処理用スレッドの起動
		try
		{
			// Localization was read just above, so from here on Acquisition supplies the localized
			// error messages used in each catch.
			content = $"{nameof(Converter)}.{nameof(Converter.Manager)}.{nameof(Converter.Manager.Start)}()";

			// Hands the converter the SynchronizationContext current on the thread running
			// OnEnable.
			converter.Start(SynchronizationContext.Current);
			transfer.Output(Transfer.Logging.Level.Information, $"{procedure},{content}");
		}
		catch (Exception exception)
		{
			content = $"{content},{exception.Message}";
			transfer.Output(Transfer.Logging.Level.Error, $"{procedure},{content}");

			// 状態通知
			state.Update(Status.EnumCategory.CommunicationError, localization.Acquisition("ErrorConverterStart"), Color.yellow);
		}

		// 受信管理
		Receiver.Manager receiver = Singleton.Template<Receiver.Manager>.Instance;

		// メインとは違う受信待機用スレッドの起動
		try
		{
			// The receiver is given the loopback address and a fixed port, not values from the
			// configuration.
			const string address = "127.0.0.1";
			const int port = 50020;

			content = $"{nameof(Receiver)}.{nameof(Receiver.Manager)}.{nameof(Receiver.Manager.Begin)}()";
			content += $",{address}";
			content += $",{port}";

			receiver.Begin(IPAddress.Parse(address), port);
			transfer.Output(Transfer.Logging.Level.Information, $"{procedure},{content}");
		}
		catch (Exception exception)
		{
			content = $"{content},{exception.Message}";
			transfer.Output(Transfer.Logging.Level.Error, $"{procedure},{content}");

			// 状態通知
			state.Update(Status.EnumCategory.CommunicationError, localization.Acquisition("ErrorReceiverStart"), Color.yellow);
		}

		// アニメーション管理
		try
		{
			content = $"{nameof(DOTween)}.{nameof(DOTween.Init)}()";
			// 初期化
			DOTween.Init();
			transfer.Output(Transfer.Logging.Level.Information, $"{procedure},{content}");
			// With defaultAutoPlay set to None, tweens created afterwards do not start until they
			// are played explicitly.
			content = $"{nameof(DOTween)}.{nameof(DOTween.defaultAutoPlay)}():{nameof(AutoPlay)}.{nameof(AutoPlay.None)}";
			// 自動再生は無効
			DOTween.defaultAutoPlay = AutoPlay.None;
			transfer.Output(Transfer.Logging.Level.Information, $"{procedure},{content}");
			content = $"{nameof(DOTween)}.{nameof(DOTween.SetTweensCapacity)}():{1000}, {100}";
			// 必要なら増やす
			DOTween.SetTweensCapacity(tweenersCapacity: 1000, sequencesCapacity: 100);
			transfer.Output(Transfer.Logging.Level.Information, $"{procedure},{content}");
		}
		catch (Exception exception)
		{
			content = $"{content},{exception.Message}";
			transfer.Output(Transfer.Logging.Level.Error, $"{procedure},{content}");

			// 状態通知
			state.Update(Status.EnumCategory.DotWeenError, localization.Acquisition("ErrorMovieStart"), Color.yellow);
		}

		// シグナル通知管理
		try
		{
			content = $"{nameof(Converter.Event)}.{nameof(Converter.Event.Signal)}()";

			Converter.Event.Signal signal = new Converter.Event.Signal();

			content = $"{nameof(Converter.Event)}.{nameof(Converter.Event.Signal)}.{nameof(Converter.Event.Signal.Set)}():{nameof(Converter.Control.ProjectorManagerStart)}";
			// The signal name comes from nameof, so renaming
			// Converter.Control.ProjectorManagerStart changes the string passed to Set.
			signal.Set(nameof(Converter.Control.ProjectorManagerStart));
			transfer.Output(Transfer.Logging.Level.Information, $"{procedure},{content}");
		}
		catch (Exception exception)
		{
			content = $"{content},{exception.Message}";
			transfer.Output(Transfer.Logging.Level.Error, $"{procedure},{content}");

			// 状態通知
			state.Update(Status.EnumCategory.SignalError, localization.Acquisition("ErrorSignal"), Color.yellow);
		}
	}
}
