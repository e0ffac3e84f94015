/*
 * Registers the seven game scenes by name; Register calls it last.
 */
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterGames()
	{
		Scene("Marrakech", Marrakech);
		Scene("Paris", Paris);
		Scene("Antwerp", Antwerp);
		Scene("Rapanui", Rapanui);
		Scene("Monaco", Monaco);
		Scene("Luxor", Luxor);
		Scene("Beijing", Beijing);
	}
}
