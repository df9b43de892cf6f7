// The start program's online parts: the login scene's popups (no internet, the back end's retry, the
// share results), which start hidden as the game shows them; the share window of the results screen,
// hidden as well; and the Facebook page-like offers (scene 1): each like card of the shop's goodies
// menu carries an OpenURLButton with its page (id 0 the game's page "GamePage", 1 the maker's
// "MakerPage"; the Facebook stand-in counts a page as liked when FB_LIKES names it). A tap on the
// card opens the page.
using System.Linq;
using UnityEngine;

public static partial class Host
{
	static readonly string[] likePages = { "GamePage", "MakerPage" };

	static void BuildLogin(Component c)
	{
		ParseBackend login = (ParseBackend)c;
		InitPlugins plugins = created.OfType<InitPlugins>().First();
		SystemConnectionPopup retry = created.OfType<SystemConnectionPopup>().First();
		login.noInternetPopup = Hidden("NoInternetPopup", login.transform).gameObject;
		plugins.noInternetPopup = Hidden("NoInternetPopup", plugins.transform).gameObject;
		plugins.canSharePopup = Hidden("CanSharePopup", plugins.transform).gameObject;
		plugins.cantSharePopup = Hidden("CantSharePopup", plugins.transform).gameObject;
		retry.popup = Hidden("RetryPopup", retry.transform).gameObject;
	}

	static void BuildShare(Component c)
	{
		GameManager game = (GameManager)c;
		game.shareTextWindow = Hidden("ShareTextWindow", game.transform);
		game.inputTextShare = Child("InputTextShare", game.shareTextWindow).gameObject.AddComponent<UIInput>();
	}

	static void AddLikeButtons(GameObject[] cards)
	{
		for (int i = 0; i < cards.Length; i++)
		{
			OpenURLButton like = (OpenURLButton)Add(typeof(OpenURLButton), cards[i]);
			like.id = i;
			like.pageID = likePages[i];
			like.url = "https://facebook.example/" + likePages[i];
			like.parent = cards[i];
		}
	}
}
