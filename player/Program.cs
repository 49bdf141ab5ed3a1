/*
 * Registers the scene builders, loads the logo scene, then passes stdin lines to Engine.Command
 * until Engine.Ended.
 */
using System;
using UnityEngine;

/* 起動：各シーンの内容を登録し、ロゴシーンを読み込んで、標準入力のコマンドで進める
 */
public static class Program
{
	public static void Main( string[] args )
	{
		Scenes.Register();
		Engine.LoadFirstScene( Scenes.LOGO );
		string line;
		while( !Engine.Ended && ( line = Console.ReadLine() ) != null ){
			Engine.Command( line );
		}
	}
}
