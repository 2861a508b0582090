using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game run inside the test process, for the calls that only a test makes.</summary>
public class GameManagerTests
{
    static readonly object started = Start();

    static object Start()
    {
        System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
        Host.Boot();
        Host.Frames(1);
        return new object();
    }

    static string Label(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    // C10 FromNative: a paid BILLING adds its product's gold, an error adds nothing, prices fill the shop.
    [Fact]
    public void NativeMessagesAddGoldAndFillPrices()
    {
        Assert.NotNull(started);
        SceneManager.LoadScene("Map");
        Host.Frames(0.1f);
        int gold = EncryptedPlayerPrefs.GetInt("gold");
        GameManager.Instance.FromNative("BILLING|gold_3200");
        Host.Frames(3);
        Assert.Equal(gold + 3200, EncryptedPlayerPrefs.GetInt("gold"));
        Assert.Equal((gold + 3200).ToString("#,##0"), Label("UIRoot/Camera/top/Gold/num"));
        GameManager.Instance.FromNative("BILLING|error");
        Assert.Equal(gold + 3200, EncryptedPlayerPrefs.GetInt("gold"));
        // The count lands on a total that a float cannot hold.
        EncryptedPlayerPrefs.SetInt("gold", 19996801);
        GameManager.Instance.FromNative("BILLING|gold_3200");
        Host.Frames(5);
        Assert.Equal(20000001.ToString("#,##0"), Label("UIRoot/Camera/top/Gold/num"));

        GameManager.Instance.FromNative("prices|$1|$2|$3|$4|$5");
        Host.Do("click UIRoot/Camera/top/Gold");
        Assert.Equal("$3", Label("UIRoot/Camera/Gold_Popup/List/Inapp3/btn/num"));
    }

    // A text with no translation shows in English.
    [Fact]
    public void MissingTranslationFallsBackToEnglish()
    {
        Assert.NotNull(started);
        GameManager.Instance.Launguage = SystemLanguage.Korean;
        GameManager.Instance.lanuageInit();
        Assert.Equal("예", GameManager.Instance.getString("YES"));
        Assert.Equal("No such text", GameManager.Instance.getString("No such text"));
        GameManager.Instance.Launguage = SystemLanguage.English;
        GameManager.Instance.lanuageInit();
    }

    // C8 HealthBar: the front bar reaches a new fill fast, the trailing bar later.
    [Fact]
    public void HealthBarEasesFrontThenTrailingBar()
    {
        Assert.NotNull(started);
        SceneManager.LoadScene("Infinity");
        Host.Frames(0.1f);
        HealthBar bar = GameObject.Find("UIRoot/Camera/HUD/timebar").GetComponent<HealthBar>();
        bar.fillAmount = 0.4f;
        Host.Frames(0.5f);
        Assert.Equal(0.4f, bar.Fore.fillAmount, 3);
        Assert.True(bar.Middle.fillAmount > 0.45f);
        Host.Frames(1f);
        Assert.Equal(0.4f, bar.Middle.fillAmount, 3);
    }
}
