using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterGames()
	{
		Scene("Marrakech", Marrakech);
	}
}
