/*
 * Packs integers and zero-terminated UTF-8 strings into byte arrays low byte first, saves and
 * loads whole arrays as files under Application.persistentDataPath, and builds sprites from
 * Resources textures. The image calls need LoadResData first, which maps a slot number to a binary
 * name. CreateResSprite and CreateResSpriteSlice then load "<name>/<index>". When that texture is
 * missing or too small, they cut the sprites from a new blank RGBA32 texture instead. ResBinName
 * is the only state, and every image call shares it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace UserLibrary
{
	/* システムライブラリ
	 * ・セーブデータ：バイト列への数値・文字列の書き込みと読み出し（リトルエンディアン）、
	 *   Application.persistentDataPath 以下のファイルへの保存・読み込み
	 * ・画像：読み込んだ画像バイナリ（Resources の <バイナリ名>/<番号> のテクスチャ）からのスプライト作成。
	 *   画像がなければ、必要な大きさの白紙のテクスチャを使う
	 */
	public class HpLib_GSystem : SingletonMonoBehaviour<HpLib_GSystem>
	{
		/// <summary>
		/// Side length of the blank texture CreateResSprite falls back to, so a missing image gives
		/// a 64 × 64 sprite.
		/// </summary>
		private const int BLANK_SIZE = 64;		// 切り分けない画像がない時の白紙の大きさ

		// 画像バイナリの読み込み枠（枠番号 → バイナリ名）
		private Dictionary<int, string> ResBinName = new Dictionary<int, string>();


		//--------------------------------------------------
		// バイト列
		//--------------------------------------------------

		/* 数値を _size バイト（1・2・4）で書き込む
		 */
		public void ConnectWrite( int _data, byte[] _buffer, int _offset, int _size )
		{
			for( int i = 0; i < _size; i++ ){
				// Byte i takes bits 8i to 8i+7, low byte first: 0x1234 with size 2 writes 0x34,
				// then 0x12. Bits above _size bytes are dropped.
				_buffer[ _offset + i ] = (byte)( _data >> ( 8 * i ) );
			}
		}

		/* _size バイトの数値を読む（1・2 バイトは符号なし。呼び出し側が byte / short に戻す）
		 */
		public int ConnectRead( byte[] _buffer, int _offset, int _size )
		{
			int m_data = 0;
			for( int i = 0; i < _size; i++ ){
				// Bytes are ORed back low first with no sign extension, so bytes FF FF at size 2
				// read as 65535, not -1. At size 4, negative ints come back whole.
				m_data |= _buffer[ _offset + i ] << ( 8 * i );
			}
			return m_data;
		}

		/* 文字列を UTF-8 と終端の 0 で書き込み、使ったバイト数を返す
		 * 残りに入りきらない文字は切り捨てる
		 */
		public int ConnectWriteString( string _data, byte[] _buffer, int _offset )
		{
			string m_data = _data ?? string.Empty;
			int m_room = _buffer.Length - _offset;
			// Drops one char at a time until the bytes plus the terminator fit the room left. For
			// example, "abc" needs 4 with room 3, so it becomes "ab".
			while( m_data.Length > 0 && this.GetStringLength( m_data ) > m_room ){
				m_data = m_data.Substring( 0, m_data.Length - 1 );
			}
			int m_size = Encoding.UTF8.GetBytes( m_data, 0, m_data.Length, _buffer, _offset );
			// The returned count includes this terminator and matches GetStringLength, so adding
			// it to the offset reaches the next field.
			_buffer[ _offset + m_size ] = 0;
			return m_size + 1;
		}

		/* 終端の 0（またはバッファの終わり）までの文字列を読む
		 */
		public string ConnectReadString( byte[] _buffer, int _offset )
		{
			int m_end = _offset;
			// Stops at the first zero byte or at the end of the array, so an unterminated string
			// reads to the buffer's end.
			while( m_end < _buffer.Length && _buffer[ m_end ] != 0 ){
				m_end++;
			}
			return Encoding.UTF8.GetString( _buffer, _offset, m_end - _offset );
		}

		/* 文字列が使うバイト数（終端の 0 を含む）
		 */
		public int GetStringLength( string _data )
		{
			// A null string counts as empty and gives 1, the terminator alone.
			return Encoding.UTF8.GetByteCount( _data ?? string.Empty ) + 1;
		}


		//--------------------------------------------------
		// ファイル
		//--------------------------------------------------

		public void SaveDataFile( string _fileName, byte[] _buffer )
		{
			File.WriteAllBytes( this.GetFilePath( _fileName ), _buffer );
		}

		/* ファイルを _buffer に読み込む（ファイルがなければ false）
		 * _isSizeCheck : ファイルの大きさが _buffer と違えば読まずに false
		 */
		public bool LoadDataFile( string _fileName, byte[] _buffer, bool _isSizeCheck )
		{
			if( !this.IsCheckDataFile( _fileName ) ){
				return false;
			}
			byte[] m_data = File.ReadAllBytes( this.GetFilePath( _fileName ) );
			// With the check off, a shorter file fills only the front of _buffer and leaves the
			// rest unchanged, while a longer file is cut to _buffer's length.
			if( _isSizeCheck && m_data.Length != _buffer.Length ){
				return false;
			}
			System.Array.Copy( m_data, _buffer, Mathf.Min( m_data.Length, _buffer.Length ) );
			return true;
		}

		public bool IsCheckDataFile( string _fileName )
		{
			return File.Exists( this.GetFilePath( _fileName ) );
		}

		public void DeleteDataFile( string _fileName )
		{
			// A missing file is skipped, so deleting it does nothing.
			if( this.IsCheckDataFile( _fileName ) ){
				File.Delete( this.GetFilePath( _fileName ) );
			}
		}

		private string GetFilePath( string _fileName )
		{
			return Path.Combine( Application.persistentDataPath, _fileName );
		}


		//--------------------------------------------------
		// 画像
		//--------------------------------------------------

		/* 画像バイナリを読み込み枠 _kind に置く（以後 CreateResSprite(_kind, …) はこのバイナリの画像）
		 */
		public void LoadResData( int _kind, string _binName )
		{
			// Replaces any earlier name for the same slot, and later sprites from that slot use
			// the new one.
			this.ResBinName[ _kind ] = _binName;
		}

		/* 枠 _kind のバイナリの _index 番の画像を１枚のスプライトにする
		 */
		public Sprite CreateResSprite( int _kind, int _index )
		{
			// A 1 × 1 minimum means any texture that is found is used whole.
			Texture2D m_tex = this.LoadResTexture( _kind, _index, 1, 1 );
			if( m_tex == null ){
				m_tex = this.CreateBlankTexture( _kind, _index, BLANK_SIZE, BLANK_SIZE );
			}
			return this.CreateSprite( m_tex, new Rect( 0, 0, m_tex.width, m_tex.height ), m_tex.name );
		}

		/* 枠 _kind のバイナリの _index 番の画像を _w × _h に切り分け、左上から順に _out[_start] 以降へ入れる
		 * 画像がなければ、_out の残りの数だけ横に並んだ白紙を切り分ける
		 */
		public void CreateResSpriteSlice( int _kind, int _index, Sprite[] _out, int _start, int _w, int _h )
		{
			// Slots from _start to the end of _out: length 10 with start 4 gives 6.
			int m_count = _out.Length - _start;
			Texture2D m_tex = this.LoadResTexture( _kind, _index, _w, _h );
			if( m_tex == null ){
				// The blank strip is one row of m_count cells: 6 cells of 16 × 16 make 96 × 16.
				m_tex = this.CreateBlankTexture( _kind, _index, _w * m_count, _h );
			}
			int m_column = m_tex.width / _w;
			int m_cell = m_column * ( m_tex.height / _h );
			// Stops at the fewer of slots and cells, leaving any extra _out entries untouched.
			for( int i = 0; i < m_count && i < m_cell; i++ ){
				int m_x = ( i % m_column ) * _w;
				// Cells run left to right, then top down, and y counts from the texture's bottom
				// edge. A 64 × 32 texture with 16 × 16 cells has 4 columns; cell 5 is at x 16, y
				// 32 − 2·16 = 0.
				int m_y = m_tex.height - ( i / m_column + 1 ) * _h;
				_out[ _start + i ] = this.CreateSprite( m_tex, new Rect( m_x, m_y, _w, _h ), m_tex.name + "_" + i );
			}
		}

		/* Resources の画像（<バイナリ名>/<番号>）。ない時と _w × _h より小さい時は null
		 */
		private Texture2D LoadResTexture( int _kind, int _index, int _w, int _h )
		{
			Texture2D m_tex = Resources.Load<Texture2D>( this.GetResName( _kind, _index ) );
			if( m_tex == null || m_tex.width < _w || m_tex.height < _h ){
				return null;
			}
			return m_tex;
		}

		private Texture2D CreateBlankTexture( int _kind, int _index, int _width, int _height )
		{
			// Named with the resource path, so blank sprites get the same names a real texture
			// would give.
			Texture2D m_tex = new Texture2D( _width, _height, TextureFormat.RGBA32, false );
			m_tex.name = this.GetResName( _kind, _index );
			return m_tex;
		}

		private string GetResName( int _kind, int _index )
		{
			// The Dictionary indexer throws KeyNotFoundException if LoadResData never set _kind.
			return this.ResBinName[ _kind ] + "/" + _index;
		}

		private Sprite CreateSprite( Texture2D _tex, Rect _rect, string _name )
		{
			// Pivot is the sprite's center.
			Sprite m_sprite = Sprite.Create( _tex, _rect, new Vector2( 0.5f, 0.5f ) );
			m_sprite.name = _name;
			return m_sprite;
		}
	}
}
