/*
 * Covers the lobby from first start through restarts. It checks the values of a first run, the
 * dial that snaps to a slot, the Escape and exit popups, and the rate popup. It also checks
 * purchases against the billing stub and a local receipt server, and checks that saved values are
 * cleared on quit only when clearData is set. Each test shares its GameTest prefs file between
 * calls to Start, so a second Start reads what the first one saved.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    [Fact]
    public void StartOpensTheLobbyWithFirstRunValues()
    {
        Start();

        Assert.Equal(Enum.SCENE.LOBBY, C_Scene.instance.scene);
        Assert.True(Logged("[ad] init") && Runtime.log.Contains("Player Connected") && Runtime.log.Contains("Connected") && Logged("cross-promotion shown"));
        // A first run starts with 100 coins, with sound, music and tutorial all on.
        Assert.Equal(100, (int)C_Data.instance.Coin);
        Assert.True(C_Data.instance.Sound && C_Data.instance.Music && C_Data.instance.Tutorial);
        Assert.Equal("lobby", C_Sound.instance.musicSource.clip.name);
        Assert.Equal("onSprite", UI_Lobby.instance.sound.sprite.name);
    }

    [Fact]
    public void TheDialSnapsToTheSlotUnderIt()
    {
        Start();
        var dial = UI_Lobby.instance.joystick;

        // Touching at (1, 0) lights the facebook slot, and releasing opens its link.
        Do("touch 1 0");
        Assert.Equal(dial.facebookOn, dial.facebook.sprite);
        Do("release");
        Assert.True(Logged("[open] https://www.facebook.com/"));

        // Releasing on the left slot turns the dial to 90 degrees within 0.6 s. The settings panel
        // then shows at full size and the logo fades to transparent.
        Do("touch -1 0", "release", "wait 0.6");
        Assert.Equal(90, dial.joyStickCenter.transform.eulerAngles.z, 1);
        Assert.Equal(1, UI_Lobby.instance.setting.transform.localScale.x, 2);
        Assert.Equal(0, UI_Lobby.instance.logo.GetComponent<UnityEngine.UI.Image>().color.a, 2);

        // Off the start slot, the start button snaps back first.
        Do("tap UI_Lobby.B_GameStart", "wait 0.2");
        Assert.Equal(Enum.SCENE.LOBBY, C_Scene.instance.scene);
        Assert.Equal(dial.startOn, dial.start.sprite);
        Do("tap UI_Lobby.B_GameStart", "wait 0.2");
        Assert.Equal(Enum.SCENE.SELECT, C_Scene.instance.scene);
    }

    [Fact]
    public void SoundAndMusicSettingsSurviveARestart()
    {
        Start();
        Do("tap UI_Lobby.B_SOUND", "tap UI_Lobby.B_MUSIC");
        Assert.Equal("offSprite", UI_Lobby.instance.sound.sprite.name);
        Assert.False(C_Sound.instance.musicSource.isPlaying);

        // The second Start reads the same prefs file, so sound and music stay off.
        Start();
        Assert.False(C_Data.instance.Sound || C_Data.instance.Music);
        Assert.Equal("offSprite", UI_Lobby.instance.music.sprite.name);
        Assert.False(C_Sound.instance.musicSource.isPlaying);
    }

    [Fact]
    public void EscapeAndTheExitPopup()
    {
        Start();
        Do("key escape");
        Assert.True(UI_Lobby.instance.exitPopup.activeSelf);
        Do("wait 0.2", "key escape");
        Assert.False(UI_Lobby.instance.exitPopup.activeSelf);
        // A key held past the 0.1 s wait still opens the popup once.
        Do("wait 0.2", "key escape 0.15");
        Assert.True(UI_Lobby.instance.exitPopup.activeSelf);
        Do("tap UI_Lobby.B_EXIT_NO");
        Assert.False(UI_Lobby.instance.exitPopup.activeSelf);
        Do("tap UI_Lobby.B_FACEBOOK", "tap UI_Lobby.B_YOUTUBE", "tap UI_Lobby.B_MOREGAME");
        Assert.True(Logged("[open] https://www.youtube.com/") && Logged("[open] https://play.google.com/store/apps/dev"));
        Do("tap UI_Lobby.B_EXIT_YES");
        Assert.True(Runtime.quit);
    }

    [Fact]
    public void TheRatePopupShowsOnceForABestOf800()
    {
        Start("BestCount=800");
        Assert.True(UI_Lobby.instance.rateUs.activeSelf);
        // Escape closes the rate popup before anything else.
        Do("key escape");
        Assert.False(UI_Lobby.instance.rateUs.activeSelf);
        Assert.False(UI_Lobby.instance.exitPopup.activeSelf);

        // Start with no pairs does not rewrite the file, so BestCount is still 800, yet the popup
        // stays closed.
        Start();
        Assert.False(UI_Lobby.instance.rateUs.activeSelf);
    }

    [Fact]
    public void PurchasesAreRefusedWhileBillingAnswersUnpaid()
    {
        Start();
        // Without MarkPaid, billing answers unpaid. Each purchase logs the failure message and
        // grants nothing.
        Do("tap UI_Lobby.B_NoAds", "tap UI_Lobby.B_DoubleCoin");
        Assert.True(Logged("구매 실패 또는 취소"));
        Assert.False(C_Data.instance.NoAds || C_Data.instance.CoinDouble);

        Do("tap UI_Lobby.B_Restore");
        Assert.Equal("You don't have Restore Items", MNPopup.shown[0].message);
    }

    /// <summary>
    /// Port 0 asks the OS for a free port. It is freed at once and handed to an HttpListener that
    /// answers the first request with the given body and then stops, so each server serves a single
    /// request.
    /// </summary>
    static int Serve(string answer)
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var server = new HttpListener();
        server.Prefixes.Add($"http://localhost:{port}/");
        server.Start();
        Task.Run(async () =>
        {
            var context = await server.GetContextAsync();
            using (var w = new StreamWriter(context.Response.OutputStream)) w.Write(answer);
            server.Stop();
        });
        return port;
    }

    [Theory]
    [InlineData("true")]
    [InlineData("false")]
    public void APaidPurchaseIsGrantedOnlyWhenTheServerVerifiesIt(string answer)
    {
        // The receipt check posts to this local server, so "true" verifies the order and grants
        // NoAds, and "false" gives "Unverified Order".
        System.Environment.SetEnvironmentVariable("WHITEHOLE_RECEIPT_URL", $"http://localhost:{Serve(answer)}/receipt");
        Start();
        UM_InAppPurchaseManager.Client.MarkPaid("whitehole_noads");

        Do("tap UI_Lobby.B_NoAds");
        Assert.True(Until(() => MNPopup.shown.Count > 0, 5));
        Assert.Equal(answer == "true" ? "Purchase Success" : "Unverified Order", MNPopup.shown[0].message);
        Assert.Equal(answer == "true", (bool)C_Data.instance.NoAds);
        Assert.Equal(answer != "true", UI_Lobby.instance.noAdsImage.activeSelf);
    }

    [Fact]
    public void ARestoreGrantsWhenOkIsPressed()
    {
        Start();
        UM_InAppPurchaseManager.Client.MarkPaid("whitehole_coinx2");
        Do("tap UI_Lobby.B_Restore");
        // Nothing is granted until the restore popup is answered with Ok; the restore then grants
        // NoAds as well as CoinDouble.
        Assert.False(C_Data.instance.CoinDouble);
        Do("popup Ok");
        Assert.True(C_Data.instance.NoAds && C_Data.instance.CoinDouble);
        Assert.False(UI_Lobby.instance.coinDouble.activeSelf);
    }

    [Fact]
    public void QuitWipesSavedValuesOnlyWithClearData()
    {
        Start();
        // A plain quit keeps the saved values, so sound is still off after the restart.
        Do("tap UI_Lobby.B_SOUND", "quit");
        Start();
        Assert.False(C_Data.instance.Sound);

        // With clearData set, quit wipes the saved values, and the next start is back to sound on.
        C_Data.instance.clearData = true;
        Do("quit");
        Assert.True(Runtime.quit);
        Start();
        Assert.True(C_Data.instance.Sound);
    }
}
