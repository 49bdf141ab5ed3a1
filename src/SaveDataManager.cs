/*
 * Generic singleton base for binary save data, where the subclass supplies the per-kind details.
 * Awake registers the instance and then calls Init. SaveGameData first lets AllSaveLoad take the
 * whole request. Otherwise it sizes a byte buffer with GetSaveDataSize, fills it from the file
 * when loading, and calls DataReadWrite to move fields between the buffer and the game. When
 * saving, it then writes the buffer back. Files are named by CreateSaveDataFileName, and all disk
 * access goes through the HpLib_GSystem singleton.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// ゲームで使用するオリジナルのセーブデータ管理クラス
/// </summary>
public abstract class SaveDataManager <T>: SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
{
	////=========================================================================
	//// 抽象化メソッド(あるサブクラスから呼ばれることを前提としたメソッドを宣言)
	////=========================================================================
	// 継承先のクラスで必ずオーバーライドしなければならない
	protected abstract void Init();
	/// <summary>
	/// Lets a subclass handle a whole request; returning true makes SaveGameData stop and report
	/// success without the buffer path.
	/// </summary>
	protected abstract bool AllSaveLoad(bool _isSave, int _fileNumber, int _dataKind);
	/// <summary>
	/// Must return the buffer length in bytes for the kind; zero or less makes SaveGameData return
	/// false.
	/// </summary>
	protected abstract int GetSaveDataSize(int _fileNumber, int _dataKind);
	/// <summary>
	/// Reads from or writes into _buffer depending on _isSave; an exception thrown here is caught
	/// and logged by SaveGameData.
	/// </summary>
	protected abstract void DataReadWrite(bool _isSave, int _fileNumber, int _dataKind, byte[] _buffer);


	////=========================================================================
	//// 初期化
	////=========================================================================
	// コンストラクタ
	protected SaveDataManager() : base() {
 	}

	// 初期化
	void Awake()
	{
		// インスタンスチェック
		CheckInstance();

		// 初期設定
		Init();
	}

	
	////=========================================================================
	//// ｾｰﾌﾞﾃﾞｰﾀの格納ﾌｧｲﾙ名を作成
	////=========================================================================
	protected string CreateSaveDataFileName(int _fileNumber, int _dataKind)
	{
		// File number 0 gives SD_COMMON_ plus the kind, and any other number gives SD_ORIGINAL_
		// plus file, underscore and kind; file 2, kind 4 gives SD_ORIGINAL_2_4.
		var FILE_NAME = SaveDataHeader.SDH.FILE_NAME_COMMON;

		// ﾌｧｲﾙ判定
		if (_fileNumber == SaveDataHeader.SDH.FILE_KIND_COMMON) {
			// 共通ﾌｧｲﾙ
			FILE_NAME = SaveDataHeader.SDH.FILE_NAME_COMMON + _dataKind;
		} else {
			// ｵﾘｼﾞﾅﾙﾌｧｲﾙ
			FILE_NAME = SaveDataHeader.SDH.FILE_NAME_ORIGINAL + _fileNumber + "_" + _dataKind;
		}

		return FILE_NAME;
	}


	////=========================================================================
	//// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む処理
	///// <param name="_isSave">true : 書き込み, false : 読み込み</param> ここ注意
	////=========================================================================
	protected int SaveDataWriteReadInt(bool _isSave, int[] _data, int _dataSize, byte[] _buffer, int _dataCount = 0)
	{
		// Returns the offset after the last element, so calls chain: writing 11 ints from 0
		// returns 44, which is passed as _dataCount for the next field. The caller sizes _buffer
		// and _data; these helpers do no bounds check of their own.
		int _count = _dataCount;
		var sys  = SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance;

		// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む
		if (_isSave == true) {
			for(int i=0; i<_dataSize; i++) {
				sys.ConnectWrite(_data[i], _buffer, _count, SaveDataHeader.SDH.SIZE_INT);
				_count += SaveDataHeader.SDH.SIZE_INT;
			}
		}
		else {
			for(int i=0; i<_dataSize; i++) {
				_data[i] = sys.ConnectRead(_buffer, _count, SaveDataHeader.SDH.SIZE_INT);
				_count += SaveDataHeader.SDH.SIZE_INT;
			}
		}
		return _count;
	}


	////=========================================================================
	//// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む処理
	///// <param name="_isSave">true : 書き込み, false : 読み込み</param> ここ注意
	////=========================================================================
	protected int SaveDataWriteReadShort(bool _isSave, short[] _data, int _dataSize, byte[] _buffer, int _dataCount = 0)
	{
		int _count = _dataCount;
		var sys  = SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance;

		// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む
		if (_isSave == true) {
			for(int i=0; i<_dataSize; i++) {
				sys.ConnectWrite(_data[i], _buffer, _count, SaveDataHeader.SDH.SIZE_SHORT);
				_count += SaveDataHeader.SDH.SIZE_SHORT;
			}
		}
		else {
			for(int i=0; i<_dataSize; i++) {
				// Read values are cast back to short, and the byte helper below casts to byte the
				// same way.
				_data[i] = (short)sys.ConnectRead(_buffer, _count, SaveDataHeader.SDH.SIZE_SHORT);
				_count += SaveDataHeader.SDH.SIZE_SHORT;
			}
		}
		return _count;
	}


	////=========================================================================
	//// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む処理
	///// <param name="_isSave">true : 書き込み, false : 読み込み</param> ここ注意
	////=========================================================================
	protected int SaveDataWriteReadByte(bool _isSave, byte[] _data, int _dataSize, byte[] _buffer, int _dataCount = 0)
	{
		int _count = _dataCount;
		var sys  = SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance;

		// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む
		if (_isSave == true) {
			for(int i=0; i<_dataSize; i++) {
				sys.ConnectWrite(_data[i], _buffer, _count, SaveDataHeader.SDH.SIZE_BYTE);
				// One byte per element, so the offset rises by 1, matching SIZE_BYTE.
				_count++;
			}
		}
		else {
			for(int i=0; i<_dataSize; i++) {
				_data[i] = (byte)sys.ConnectRead(_buffer, _count, SaveDataHeader.SDH.SIZE_BYTE);
				_count++;
			}
		}
		return _count;
	}


	////=========================================================================
	//// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む処理
	///// <param name="_isSave">true : 書き込み, false : 読み込み</param> ここ注意
	////=========================================================================
	protected int SaveDataWriteReadString(bool _isSave, string[] _data, int _dataSize, byte[] _buffer, int _dataCount = 0)
	{
		int _count = _dataCount;
		var sys  = SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance;

		// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む
		if (_isSave == true) {
			for(int i=0; i<_dataSize; i++) {
				// Strings have no fixed width: on save the offset grows by what ConnectWriteString
				// returns, on load by GetStringLength of the string just read, and the two must
				// agree for later fields to line up.
				_count += sys.ConnectWriteString(_data[i], _buffer, _count);
			}
		}
		else {
			for(int i=0; i<_dataSize; i++) {
				_data[i] = sys.ConnectReadString(_buffer, _count);
				_count += sys.GetStringLength(_data[i]);
			}
		}
		return _count;
	}


	////=========================================================================
	//// セーブデータを非同期的に書き換えます.
	///// <param name="_isSave">true : 書き込み, false : 読み込み</param> ここ注意
	////=========================================================================
	public IEnumerator AsyncSaveGameData(bool _isSave, int _fileNumber, int _dataKind, System.Action _action)
	{
		// Waits one frame before the synchronous save or load, then calls _action if given; the
		// boolean result of SaveGameData is dropped, so _action also runs on failure.
		yield return null;
		this.SaveGameData(_isSave, _fileNumber, _dataKind);
		if (_action != null) _action();
	}
	

	//-------------------------------------------------------------------------
	// 指定SDの存在をﾁｪｯｸする処理
	//-------------------------------------------------------------------------
	public bool IsCheckSaveData(int _fileNumber, int _dataKind)
	{
		return SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance.IsCheckDataFile(CreateSaveDataFileName(_fileNumber, _dataKind));
	}
	
	//-------------------------------------------------------------------------
	// 指定SDを削除する処理
	//-------------------------------------------------------------------------
	public void DeleteSaveData(int _fileNumber, int _dataKind, bool _isAll)
	{
		// With _isAll set, _dataKind is ignored and kinds 0 to SD_KIND_ORIGINAL_ALL minus 1 are
		// deleted for the given file number.
		if (_isAll) {
			for(int i=0; i<SaveDataHeader.SDH.SD_KIND_ORIGINAL_ALL; i++) {
				SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance.DeleteDataFile(CreateSaveDataFileName(_fileNumber, i));
			}
		} else {
			SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance.DeleteDataFile(CreateSaveDataFileName(_fileNumber, _dataKind));
		}
	}

	
	////=========================================================================
	//// セーブデータを読み込む処理
	///// <param name="_isSave">true : 書き込み, false : 読み込み</param> ここ注意
	////=========================================================================
	public virtual bool SaveGameData(bool _isSave, int _fileNumber, int _dataKind)
	{
		// 共通データとかでデータを一括して読み込むかどうか
		if (AllSaveLoad(_isSave, _fileNumber, _dataKind)) {
			return true;
		}


		// ファイルのデータサイズ判定
		int _dataSize = 0;
		// The size comes from the subclass for both load and save, before any file is read.
		if (_isSave == false) {
			_dataSize = GetSaveDataSize(_fileNumber, _dataKind);
		} else {
			_dataSize = GetSaveDataSize(_fileNumber, _dataKind);
		}
		if (_dataSize <= 0) { return false; }


		// ﾃﾞｰﾀの配列作成
		var _buffer = new byte[_dataSize];


		//--------------------------
		// バイナリファイルから読み込む処理
		//--------------------------
		if ((_isSave == false) && (SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance.LoadDataFile(CreateSaveDataFileName(_fileNumber, _dataKind), _buffer, false) == false))
		{ return false; }
		//--------------------------


		// ﾊﾞｲﾅﾘにﾃﾞｰﾀを書き込む処理 or 読み込む処理
		try {
			// Runs on a freshly zeroed buffer when saving, or on the file's bytes when loading; if
			// it throws, the error is only logged, and on save the partly filled buffer is still
			// written and true returned.
			this.DataReadWrite(_isSave, _fileNumber, _dataKind, _buffer);
		} catch {
			Util.ColorLogConsole(Util.eColorList.Red, "セーブデータが変更されているため、正常にロードが行われなかった可能性があります。");
		}		
		

		//--------------------------
		// データ格納書込み処理
		//--------------------------
		if (_isSave == true) {
			// Only saving writes the file; loading leaves its results in whatever fields
			// DataReadWrite filled.
			SingletonMonoBehaviour<UserLibrary.HpLib_GSystem>.Instance.SaveDataFile(CreateSaveDataFileName(_fileNumber, _dataKind), _buffer);
		}
		//--------------------------


		_buffer = null;
		return true;
	}
}
