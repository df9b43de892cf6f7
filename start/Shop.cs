// The start program's shop (scene 1): what the shop's screens hold besides the fields of their
// components, one object per card and button, each with its own Id or index and named so that a step
// can tap it: the tabs PowerUpsTab, WeaponsTab, CharactersTab, GoodiesTab (ShopButton); power-up
// cards PowerUp<i> with PowerUp<i>Buy and PowerUp<i>Upgrade (ShopPupButton); weapon cards Weapon<i>
// with Weapon<i>Buy, Weapon<i>Upgrade and Weapon<i>Equip (ShopWepButton); goodies cards Goodies<i>
// (IAP_Button, by IAP_Manager.buyableItems index); the characters Char<i> (ShopCharButton) and
// charSelectButton; the no-ammo popup's NoAmmoOK and NoAmmoCancel (BuyAmmoButton). The GuiButtons
// buyItem, upgradeItem and closeShopPopUp sit in the item popup, buyChar in the character menu,
// watchVDO on the video offer card. The shop screen, its menus, the item popup, the not-enough-money
// notice and the no-ammo popup start hidden, as GameManager shows them.
using System;
using System.Linq;
using UnityEngine;

public static partial class Host
{
	static readonly string[] shopTabs = { "PowerUpsTab", "WeaponsTab", "CharactersTab", "GoodiesTab" };
	/// <summary>One goodies card per IAP_Manager.buyableItems entry of SceneValues.json.</summary>
	const int GoodiesCards = 10;
	const int StarsPerCard = 6;

	static void BuildShop(Component c)
	{
		ShopManager shop = (ShopManager)c;
		GameManager game = created.OfType<GameManager>().First();
		Transform screen = Hidden("ShopScreen", shop.transform);
		game.shopGUIs = new[] { screen };
		for (int i = 0; i < shopTabs.Length; i++)
			((ShopButton)Add(typeof(ShopButton), screen, shopTabs[i])).index = i;

		shop.pUpMenu = Menu("PowerUpsMenu", shop.transform);
		shop.PUpsCards = new Card[Data.action.powerUps.Length];
		for (int i = 0; i < shop.PUpsCards.Length; i++)
		{
			Card card = shop.PUpsCards[i] = NewCard(shop.pUpMenu, "PowerUp" + i, i);
			ShopPupButton buy = (ShopPupButton)Button(typeof(ShopPupButton), card, "Buy", i), upgrade = (ShopPupButton)Button(typeof(ShopPupButton), card, "Upgrade", i);
			buy.isBuy = upgrade.isUpgrade = true;
			card.buyButton = buy.transform;
			card.upgradeButtonCenter = upgrade.transform;
		}

		shop.wepMenu = Menu("WeaponsMenu", shop.transform);
		shop.weaponsCards = new Card[Data.action.weapons.Length];
		for (int i = 0; i < shop.weaponsCards.Length; i++)
		{
			Card card = shop.weaponsCards[i] = NewCard(shop.wepMenu, "Weapon" + i, i);
			ShopWepButton buy = (ShopWepButton)Button(typeof(ShopWepButton), card, "Buy", i), upgrade = (ShopWepButton)Button(typeof(ShopWepButton), card, "Upgrade", i);
			buy.isBuy = upgrade.isUpgrade = true;
			card.buyButton = buy.transform;
			card.upgradeButtonCenter = upgrade.transform;
			// Its equip button, which UpdateWepMenu hides in every state.
			ShopWepButton equip = (ShopWepButton)Button(typeof(ShopWepButton), card, "Equip", i);
			equip.isEquip = true;
			card.equipButton = equip.transform;
		}

		shop.IAPmenu = Menu("GoodiesMenu", shop.transform);
		shop.IAPcards = new Card[GoodiesCards];
		for (int i = 0; i < GoodiesCards; i++)
		{
			Card card = shop.IAPcards[i] = NewCard(shop.IAPmenu, "Goodies" + i, i);
			((IAP_Button)Add(typeof(IAP_Button), card.gameObject)).index = i;
			// The special-offer ribbon is the label's grandparent, shown and hidden as a whole.
			Transform ribbon = Child("SpecialOffer", card.transform);
			card.specialOffferText = Child("Text", Child("Banner", ribbon)).gameObject.AddComponent<UILabel>();
		}
		shop.FB_like_items = new[] { Titled("FBLikeGame", shop.IAPmenu), Titled("FBLikeMaker", shop.IAPmenu) };
		AddLikeButtons(shop.FB_like_items);
		shop.playVDO_Card = Titled("VideoOffer", shop.IAPmenu);
		GuiButtonNamed(GuiButton.ButtonType.watchVDO).transform.parent = shop.playVDO_Card.transform;

		shop.charMenu = Menu("CharactersMenu", shop.transform);
		shop.sViewChar = Child("CharScrollView", shop.charMenu).gameObject.AddComponent<UIScrollView>();
		shop.CharButtons = new Transform[Data.action.chars.Length];
		for (int i = 0; i < shop.CharButtons.Length; i++)
		{
			ShopCharButton button = (ShopCharButton)Add(typeof(ShopCharButton), shop.sViewChar.transform, "Char" + i);
			button.index = i;
			button.sView = shop.sViewChar;
			button.curve = new AnimationCurve();
			button.charIcon = Child("charIcon", button.transform).gameObject.AddComponent<UISprite>().transform;
			button.bottomIcon = Child("bottomIcon", button.transform).gameObject.AddComponent<UISprite>().transform;
			shop.CharButtons[i] = button.transform;
		}
		shop.charSelectButton = Add(typeof(ShopButton), shop.charMenu, "charSelectButton").transform;
		((ShopButton)shop.charSelectButton.GetComponent(typeof(ShopButton))).select = true;
		shop.charBuyButton = GuiButtonNamed(GuiButton.ButtonType.buyChar).transform;
		shop.charBuyButton.parent = shop.charMenu;
		shop.charBigIcon = Child("charBigIcon", shop.charMenu).gameObject.AddComponent<UITexture>().transform;
		shop.charNameLabel = Child("charNameLabel", shop.charMenu).gameObject.AddComponent<UILabel>();
		shop.charDescription = Child("charDescription", shop.charMenu).gameObject.AddComponent<UILabel>();
		shop.charPrice = Child("charPrice", shop.charMenu).gameObject.AddComponent<UILabel>();

		Transform popup = Hidden("ShopPopup", shop.transform);
		game.shopPopupGuis = new[] { popup };
		shop.BuyButton = GuiButtonNamed(GuiButton.ButtonType.buyItem).transform;
		shop.UpgradeButton = GuiButtonNamed(GuiButton.ButtonType.upgradeItem).transform;
		shop.BuyButton.parent = shop.UpgradeButton.parent = GuiButtonNamed(GuiButton.ButtonType.closeShopPopUp).transform.parent = popup;
		shop.PopPrice = Child("PopPrice", popup).gameObject.AddComponent<UILabel>();
		shop.PopItemName = Child("PopItemName", popup).gameObject.AddComponent<UILabel>();
		shop.PopStatsLabel = Child("PopStatsLabel", popup).gameObject.AddComponent<UILabel>();

		// The home screen's badges with the number of things the player can afford; each sits on its own plate.
		game.counterPowerUps = Badge("counterPowerUps", game.transform);
		game.counterWeapons = Badge("counterWeapons", game.transform);
		game.counterCaracters = Badge("counterCaracters", game.transform);
		game.counterIIAP = Badge("counterIIAP", game.transform);
		game.shopInsideGuis = new[] { shop.pUpMenu, shop.wepMenu, shop.charMenu, shop.IAPmenu };
		game.notEnoughMoney = Hidden("notEnoughMoney", game.transform);
		game.noAmmoPopUp = Hidden("noAmmoPopUp", game.transform);
		((BuyAmmoButton)Add(typeof(BuyAmmoButton), game.noAmmoPopUp, "NoAmmoOK")).Id = 1;
		((BuyAmmoButton)Add(typeof(BuyAmmoButton), game.noAmmoPopUp, "NoAmmoCancel")).Id = 0;
	}

	/// <summary>The shop's preview of each character holding each of the four weapons.</summary>
	static void BuildShopCharacter(Component c)
	{
		ShopCharacter preview = (ShopCharacter)c;
		preview.weapons = new PlayerShopWeapon[Data.action.chars.Length];
		for (int i = 0; i < preview.weapons.Length; i++)
		{
			preview.weapons[i] = new PlayerShopWeapon { weapons = new Transform[Data.action.weapons.Length] };
			for (int w = 0; w < Data.action.weapons.Length; w++)
				preview.weapons[i].weapons[w] = Child("Char" + i + "Weapon" + w, preview.transform);
		}
	}

	static Transform Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.transform;
	}

	static Transform Hidden(string name, Transform parent)
	{
		Transform t = Child(name, parent);
		t.gameObject.SetActive(false);
		return t;
	}

	/// <summary>A hidden menu that opens and closes with a tween, holding a scroll view.</summary>
	static Transform Menu(string name, Transform parent)
	{
		Transform menu = Hidden(name, parent);
		menu.gameObject.AddComponent<TweenScale>();
		menu.gameObject.AddComponent<UIScrollView>();
		return menu;
	}

	static Card NewCard(Transform menu, string name, int id)
	{
		Card card = (Card)Add(typeof(Card), menu, name);
		card.Id = id;
		card.stars = new Stars { stars = new UISprite[StarsPerCard] };
		for (int n = 0; n < StarsPerCard; n++)
		{
			card.stars.stars[n] = Child("Star" + n, card.transform).gameObject.AddComponent<UISprite>();
			card.stars.stars[n].gameObject.AddComponent<TweenScale>();
		}
		return card;
	}

	static Component Button(Type type, Card card, string what, int index)
	{
		Component button = Add(type, card.transform, card.gameObject.name + what);
		type.GetField("index").SetValue(button, index);
		return button;
	}

	/// <summary>A card with a TITLE label.</summary>
	static GameObject Titled(string name, Transform parent)
	{
		Transform card = Child(name, parent);
		Child("TITLE", card).gameObject.AddComponent<UILabel>();
		return card.gameObject;
	}

	static UILabel Badge(string name, Transform parent) => Child(name, Child(name + "Plate", parent)).gameObject.AddComponent<UILabel>();

	static GuiButton GuiButtonNamed(GuiButton.ButtonType type) => created.OfType<GuiButton>().First(b => b.buttonType == type);
}
