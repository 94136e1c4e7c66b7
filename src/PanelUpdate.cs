/*
 * Runs the update step of the title flow: it recreates the global game data holders, fetches
 * notice data, then downloads whatever is outdated or missing. ProcDownload is the single
 * dispatcher. It starts the first pending stage in the order data, localization, promotion, notice
 * images, movies and asset bundles. Each stage's completion or error handler clears its marker or
 * advances its counter, then calls ProcDownload again. Errors are logged and treated as done, so a
 * failed request does not stop the chain, and the panel reports through the callback given to Init
 * when it is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Linq;

using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class PanelUpdate : BasePanel {
	#region [INSPECTOR & FIELDS]
	public UILabel lblMessage;
	public UIProgressBar uiProgress;

	/// <summary>
	/// Decides whether Update animates the bar from progressInfo; the notice and movie stages set
	/// the bar themselves.
	/// </summary>
	private TYPE_TITLE_LOADING loadingType;
	private DProgressPercent progressInfo;

	/// <summary>
	/// The URL fields stay null unless ProcData finds that the bundled version differs from the
	/// stored one. They act as pending flags and are emptied once their stage ends.
	/// </summary>
	private int dataVersion;
	private string dataUrl;
	private int l10nVersion;
	private string l10nUrl;
	private bool isCheckedPromotionData;

	/// <summary>
	/// curr indexes G.NOTICE.infos and movieFilenames respectively, and each finished item advances
	/// it by one.
	/// </summary>
	private DProgressCount noticeDownloadInfo;

	private List<string> movieFilenames;
	private DProgressCount movieDownloadInfo;

	/// <summary>
	/// Set only by ProcDownload_Complete, and handed to onComplete when the panel is destroyed.
	/// </summary>
	private bool updateCompleted = false;
	private Action<bool> onComplete;

	/// <summary>
	/// Kept as a float so the progress division in ProcDownload_AssetBundle_Progress is not an
	/// integer division.
	/// </summary>
	private float resourceTotal;
	#endregion

	public PanelUpdate() {
	}

	public void Init(Action<bool> onComplete) {
		this.onComplete = onComplete;
	}

	#region [BASE OVERRIDES]
	protected override void InitPanel() {
		lblMessage.text = " ";
		uiProgress.value = 0f;

		base.InitPanel();
	}

	/// <summary>
	/// The global holders are replaced with fresh instances here, so any earlier data is dropped
	/// before the update flow starts.
	/// </summary>
	public override void LazyStart() {
		base.LazyStart();

		// database initialization
		G.FRIENDS = new DFriend();
		G.MONEY = new DMoney();
		G.BATTERY = new DBattery();
		G.AD_TICKET = new DFreeAdTickets();
		G.BADGE = new DBadge();
		G.SPIN = new DSpin();
		G.EVENT = new DEventList();
		G.LOBBY_ADV = new DAdventureLobby();
		G.LOBBY_CRA = new DCrazyLobby();
		G.LOBBY_RAC = new DRaceLobby();
		G.VISIT = new DVisit();
		G.PRICE = new DPriceTable();

		ProcInit();
	}

	public override void LazyDestroy() {
		// onComplete is set only by Init, which therefore must run before the panel is destroyed.
		// It receives false if the panel closes before the chain completes.
		onComplete(this.updateCompleted);

		base.LazyDestroy();
	}
	#endregion

	#region [FRAME]
	/// <summary>
	/// Only the check and data download stages use time-based progress. cur is set to the seconds
	/// elapsed since progressInfo.time, and the bar follows p until isComplete pins it at 1.
	/// </summary>
	private void Update() {
		if (this.loadingType == TYPE_TITLE_LOADING.checkFriends ||
			this.loadingType == TYPE_TITLE_LOADING.checkData ||
			this.loadingType == TYPE_TITLE_LOADING.downloadData) {
			if (!this.progressInfo.isComplete) {
				this.progressInfo.cur = UnityEngine.Time.time - this.progressInfo.time;
				this.uiProgress.value = this.progressInfo.p;
			} else {
				this.uiProgress.value = 1f;
			}
		}
	}
	#endregion

	#region [UPDATE STEP]

	/// <summary>
	/// STEP 4: Data &amp; l10n Download
	/// </summary>
	private void ProcInit() {
		GSStatus.impl.GetNoticeData(this.ProcData);
	}

	/// <summary>
	/// Callback of the notice request. Builds every stage's work list before the first dispatch; a
	/// version that matches the stored one leaves its URL null, which skips that download.
	/// </summary>
	private void ProcData()
	{
		loadingType = TYPE_TITLE_LOADING.checkData;
		progressInfo = new DProgressPercent(1f);
		lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 1, 3);
		uiProgress.value = 0f;

		// For example, a bundled DB_VERSION of 12 against a stored 11 sets dataUrl, and the stored
		// value becomes 12 only after a successful download.
		if (Constants.DB_VERSION != UserStorage.Setting.dataVersion)
		{
			dataVersion = Constants.DB_VERSION;
			dataUrl = Constants.DB_URL;
		}

		if (Constants.L10N_VERSION != UserStorage.Setting.l10nVersion)
		{
			l10nVersion = Constants.L10N_VERSION;
			l10nUrl = Constants.L10N_URL;
		}

		noticeDownloadInfo = new DProgressCount(G.NOTICE.total);

		// A movie is queued only when it is enabled in the config and not embedded in the build.
		movieFilenames = new List<string>();
		if (!CDSettings.config.disableIntroMovie && !CDSettings.instance.introMovie.embeded)
		{
			movieFilenames.Add(CDSettings.instance.introMovie.filename);
		}
		if (!CDSettings.config.disableCutSceneMovie && !CDSettings.instance.cutSceneMovie.embeded)
		{
			movieFilenames.Add(CDSettings.instance.cutSceneMovie.filename);
		}
		movieDownloadInfo = new DProgressCount(movieFilenames.Count);

		progressInfo.isComplete = true;

		ProcDownload();
	}

	/// <summary>
	/// STEP 4: Data &amp; l10n Download
	/// </summary>
	private void ProcDownload()
	{
		// Every branch's handlers end by calling back here, so stages run one at a time and in
		// this order. A stage is finished once its URL is emptied, its flag is set or its counter
		// has no next item.
		if (!string.IsNullOrEmpty(dataUrl))
		{
			ProcDownload_Data();
		}
		else if (!string.IsNullOrEmpty(l10nUrl))
		{
			ProcDownload_L10N_ZIP();
		}
		else if (!isCheckedPromotionData)
		{
			ProcDownload_PromotionData();
		}
		else if (noticeDownloadInfo.hasNext)
		{
			ProcDownload_Notice();
		}
		else if (movieDownloadInfo.hasNext)
		{
			ProcDownload_Movie();
		}
		else
		{
			ProcDownload_AssetBundle();
		}
	}

	private void ProcDownload_Complete()
	{
		updateCompleted = true;
		DestroyWithTween();
	}

	private void ProcDownload_Data()
	{
		loadingType = TYPE_TITLE_LOADING.downloadData;
		progressInfo = new DProgressPercent(1f);
		lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 1, 3);
		uiProgress.value = 0f;

		RequestUtil.Byte(dataUrl, ProcDownload_Data_Complete, ProcDownload_Data_Error);
	}

	private void ProcDownload_Data_Error(TYPE_ERROR_MSG _type)
	{
		UnityEngine.Debug.LogError(string.Format("[INIT CORE] {0}:: {1}:: {2}", GetType(), "ProcDownload_Data_Error", _type));
		ProcDownload_Data_End();
	}

	private void ProcDownload_Data_Complete(byte[] _response)
	{
		// The SQLite manager is disposed before unit5 is overwritten and copied, so no open handle
		// is held on the old file. The version is stored only here, so a failed download is
		// retried on the next launch.
		SingletonMB<SQLiteManager>.instance.Dispose();
		PersistentAssetService.impl.WriteBytes("unit5", _response);
		PersistentAssetService.impl.CopyToStreamingAssets("unit5");
		UserStorage.Setting.dataVersion = dataVersion;

		ProcDownload_Data_End();
	}

	private void ProcDownload_Data_End()
	{
		progressInfo.isComplete = true;
		// Emptying the URL marks the stage done whether or not the download succeeded, letting the
		// dispatcher move on.
		dataUrl = string.Empty;
		ProcDownload();
	}

	private void ProcDownload_L10N_ZIP()
	{
		loadingType = TYPE_TITLE_LOADING.downloadData;
		progressInfo = new DProgressPercent(1f);
		lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 2, 3);
		uiProgress.value = 0f;

		// Downloads from the fixed L10N_ZIP_URL; l10nUrl only decides whether this stage runs.
		RequestUtil.Byte(Constants.L10N_ZIP_URL, ProcDownload_L10N_ZIP_Complete, ProcDownload_L10N_ZIP_Error);
	}

	private void ProcDownload_L10N_ZIP_Error(TYPE_ERROR_MSG _type)
	{
		UnityEngine.Debug.LogError(string.Format("[INIT CORE] {0}:: {1}:: {2}", GetType(), "ProcDownload_L10N_ZIP_Error", _type));
		ProcDownload_L10N_End();
	}

	private void ProcDownload_L10N_ZIP_Complete(byte[] _response)
	{
		string unzippedString = string.Empty;

		using (var zippMs = new MemoryStream(_response))
		{
			ZipFile zipFile = null;
			try
			{
				byte[] buf = new byte[4096];

				zipFile = new ZipFile(zippMs);
				// Each file entry is read in 4096-byte chunks and decoded as UTF-8. unzippedString
				// is overwritten per entry, so with several files only the last one's text is
				// kept.
				foreach (ZipEntry ze in zipFile) {
					if (!ze.IsFile) continue;
					var s = zipFile.GetInputStream(ze);
					var ms = new MemoryStream();
					var len = 0;
					while((len = s.Read(buf, 0, buf.Length)) > 0)
					{
						ms.Write(buf, 0, len);
					}
					unzippedString = Encoding.UTF8.GetString(ms.ToArray());
				}
			}
			finally
			{
				if (zipFile != null)
				{
					// IsStreamOwner makes Close also close the memory stream that the archive
					// reads from.
					zipFile.IsStreamOwner = true;
					zipFile.Close();
				}
			}
		}

		// An empty result, including an archive with no file entries, is logged and the stage ends
		// without touching the stored localization.
		if (!string.IsNullOrEmpty(unzippedString))
		{
			// The text is re-encoded to UTF-8 bytes and passed to the same handler the plain
			// download uses.
			ProcDownload_L10N_Complete(Encoding.UTF8.GetBytes(unzippedString));
		}
		else
		{
			UnityEngine.Debug.LogError(string.Format("[INIT CORE] {0}:: {1}:: {2}", GetType(), "ProcDownload_L10N_ZIP_Complete", "unzip failed"));
			ProcDownload_L10N_End();
		}
	}

	private void ProcDownload_L10N()
	{
		loadingType = TYPE_TITLE_LOADING.downloadData;
		progressInfo = new DProgressPercent(1f);
		lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 2, 3);
		uiProgress.value = 0f;

		RequestUtil.Byte(l10nUrl, ProcDownload_L10N_Complete, ProcDownload_L10N_Error);
	}

	private void ProcDownload_L10N_Error(TYPE_ERROR_MSG _type)
	{
		UnityEngine.Debug.LogError(string.Format("[INIT CORE] {0}:: {1}:: {2}", GetType(), "ProcDownload_L10N_Error", _type));
		ProcDownload_L10N_End();
	}

	private void ProcDownload_L10N_Complete(byte[] _response)
	{
		PersistentAssetService.impl.WriteBytes("l10n", _response);
		PersistentAssetService.impl.CopyToStreamingAssets("l10n");
		UserStorage.Setting.l10nVersion = l10nVersion;

		// Clearing localizationHasBeenSet makes NGUI's Localization reload its dictionary through
		// G.LoadLocalization on next use, so the new file takes effect in this session.
		Localization.loadFunction = G.LoadLocalization;
		Localization.localizationHasBeenSet = false;

		ProcDownload_L10N_End();
	}

	private void ProcDownload_L10N_End()
	{
		progressInfo.isComplete = true;
		l10nUrl = string.Empty;
		ProcDownload();
	}

	private void ProcDownload_PromotionData()
	{
		// The promotion URL is the localized link format filled with the store's market id.
		string promotionUrl = string.Format(Localization.Get("@LINK_PROMOTION"), StoreControl.marketId);

		loadingType = TYPE_TITLE_LOADING.downloadData;
		progressInfo = new DProgressPercent(1f);
		lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 3, 3);
		uiProgress.value = 0f;

		PromotionControl.FetchData(promotionUrl, ProcDownload_PromotionData_Complete);
	}

	private void ProcDownload_PromotionData_Complete(bool success)
	{
		// Runs whether or not the fetch succeeded, and the flag stops the dispatcher from
		// repeating this stage.
		this.isCheckedPromotionData = true;
		this.ProcDownload();
	}

	private void ProcDownload_Notice()
	{
		loadingType = TYPE_TITLE_LOADING.downloadNotice;
		// Example: curr 2 of total 5 shows 3 of 5 in the label and 0.4 on the bar, counting the
		// item about to be fetched.
		lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_3"), noticeDownloadInfo.curr + 1, noticeDownloadInfo.total);
		uiProgress.value = (float)noticeDownloadInfo.curr / noticeDownloadInfo.total;

		var n = G.NOTICE.infos[noticeDownloadInfo.curr];
		// Notices without an image, or already downloaded, are skipped by advancing the counter
		// and dispatching again without a request.
		if (!n.hasImg || n.isDownloaded)
		{
			noticeDownloadInfo.curr += 1;
			ProcDownload();
			return;
		}

		RequestUtil.Byte(n.imgUrl, ProcDownload_Notice_Complete, ProcDownload_Notice_Error);
	}

	private void ProcDownload_Notice_Error(TYPE_ERROR_MSG _type)
	{
		UnityEngine.Debug.LogError(string.Format("[INIT CORE] {0}:: {1}:: {2}", GetType(), "ProcDownload_Notice_Error", _type));
		ProcDownload_Notice_End();
	}

	private void ProcDownload_Notice_Complete(byte[] _response)
	{
		// curr still points at the notice being fetched, because it advances only in
		// ProcDownload_Notice_End.
		var n = G.NOTICE.infos[noticeDownloadInfo.curr];
		PersistentAssetService.impl.WriteBytes(n.downloadPath, _response);
		ProcDownload_Notice_End();
	}

	private void ProcDownload_Notice_End()
	{
		noticeDownloadInfo.curr += 1;
		uiProgress.value = (float)noticeDownloadInfo.curr / noticeDownloadInfo.total;
		ProcDownload();
	}

	private void ProcDownload_Movie()
	{
		loadingType = TYPE_TITLE_LOADING.downloadAsset;
		lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_5"), movieDownloadInfo.curr + 1, movieDownloadInfo.total);
		uiProgress.value = (float)movieDownloadInfo.curr / movieDownloadInfo.total;

		string filename = movieFilenames[movieDownloadInfo.curr];
		string url = G.CDN_HOST + "intro/" + filename;

		// A movie already in persistent storage, or non-empty in streaming assets, is not fetched.
		// Otherwise it comes from the CDN intro folder and is written under its bare filename.
		var persistent_result = PersistentAssetService.impl.IsExists(filename);
		if (persistent_result)
		{
			ProcDownload_Movie_End();
		}
		else
		{
			var streaming_result = StreamingAssetService.impl.ReadBytes(filename);
			if (streaming_result != null && streaming_result.Length > 0)
			{
				ProcDownload_Movie_End();
			}
			else
			{
				RequestUtil.Byte(url, ProcDownload_Movie_Complete, ProcDownload_Movie_Error);
			}
		}
	}

	private void ProcDownload_Movie_Error(TYPE_ERROR_MSG _type)
	{
		UnityEngine.Debug.LogError(string.Format("[INIT CORE] {0}:: {1}:: {2}", GetType(), "ProcDownload_Movie_Error", _type));
		ProcDownload_Movie_End();
	}

	private void ProcDownload_Movie_Complete(byte[] _response)
	{
		PersistentAssetService.impl.WriteBytes(movieFilenames[movieDownloadInfo.curr], _response);
		ProcDownload_Movie_End();
	}

	private void ProcDownload_Movie_End()
	{
		movieDownloadInfo.curr += 1;
		uiProgress.value = (float)movieDownloadInfo.curr / movieDownloadInfo.total;
		ProcDownload();
	}

	/// <summary>
	/// check & download asset bundle
	/// </summary>
	public void ProcDownload_AssetBundle()
	{
		this.loadingType = TYPE_TITLE_LOADING.downloadAsset;

		resourceTotal = 0f;
		if (resourceTotal > 0f) {
			this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_5"), 0, resourceTotal);
			this.uiProgress.value = 0f;
		} else {
			this.ProcDownload_AssetBundle_Complete(true);
		}
	}
	public void ProcDownload_AssetBundle_Progress(int _current)
	{
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_5"), _current, resourceTotal);
		this.uiProgress.value = _current / resourceTotal;
	}
	public void ProcDownload_AssetBundle_Complete(bool _success)
	{
		// The success flag is not forwarded; finishing this stage always ends the whole update as
		// completed.
		this.ProcDownload_Complete();
	}


	#endregion
}
