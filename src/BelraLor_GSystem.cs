using UnityEngine;

/// <summary>
/// テクスチャの補助
/// </summary>
public static class BelraLor_GSystem
{
	/// <summary>
	/// 画面キャプチャを読み込むテクスチャの形式
	/// </summary>
	public static TextureFormat GetTextureFormat_2()
	{
		return TextureFormat.RGB24;
	}

	/// <summary>
	/// 画像の読み込みに失敗したテクスチャか（失敗すると 8×8 の代わりの画像になる）
	/// </summary>
	public static bool IsTexBogus( this Texture2D _tex )
	{
		return ( _tex == null || ( _tex.width == 8 && _tex.height == 8 ) );
	}
}
