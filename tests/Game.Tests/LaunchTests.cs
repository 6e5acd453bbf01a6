// Jobs 1-3: the licence check at launch, the serial-code panel and the registration form (DemoRegister).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test launches the licence check against g.Server, or with no server, and reads
/// DemoRegister's panels and the logged lines. Register and Fill drive the whole sign-up so a test
/// can start from a registered device.
/// </summary>
public class LaunchTests
{
    /// <summary>
    /// Opens the launch scene and allows half a second for the licence answer before returning
    /// DemoRegister.
    /// </summary>
    static DemoRegister Launch(Game g) { g.Open(SceneTable.LaunchScene); g.Wait(0.5f); return g.Get<DemoRegister>(); }

    [Fact]
    public void Job1_NewDeviceIsRefusedAndGetsTheRegistrationForm()
    {
        using var g = new Game();
        var d = Launch(g);
        // An unknown device is answered with error,4 and sent to the registration form, never on
        // to the lobby.
        Assert.Contains("error,4", Game.Lines);
        Assert.True(d.RegisterPanel.activeSelf);
        Assert.False(d.ActivationPanel.activeSelf);
        Assert.False(d.loading.activeSelf);
        Assert.NotEqual(-1, SystemData.deviceCheckState);
        Assert.DoesNotContain("scene MainLobby", Game.Lines);
    }

    [Fact]
    public void Job1_RegisteredDeviceGetsTheSerialPanel_AndRetryDoesTheSame()
    {
        using var g = new Game();
        Register(g, Launch(g));
        // After registering, a retried login is answered with error,3 and opens the serial-code
        // panel.
        g.Do("call DemoRegister DemoRegister.Login");
        g.Wait(0.5f);
        Assert.Contains("error,3", Game.Lines);
        Assert.True(g.Get<DemoRegister>().ActivationPanel.activeSelf);
        Assert.NotEqual(-1, SystemData.deviceCheckState);
    }

    [Fact]
    public void Job1_WithoutTheServerTheLoaderIsHiddenAndNothingElseHappens()
    {
        using var g = new Game(server: false);
        var d = Launch(g);
        Assert.False(d.loading.activeSelf);
        Assert.False(d.RegisterPanel.activeSelf);
        Assert.False(d.ActivationPanel.activeSelf);
        Assert.False(d.MessageBox.activeSelf);
    }

    [Fact]
    public void Job1_AnErrorPageInsteadOfAnAnswerHidesTheLoader()
    {
        using var g = new Game();
        SystemData.mainURL = "https://portal.example/moved/";   // the server answers 404 "not found"
        var d = Launch(g);
        Assert.Contains("not found", Game.Lines);
        Assert.False(d.loading.activeSelf);
        Assert.NotEqual(-1, SystemData.deviceCheckState);
        Assert.DoesNotContain("scene MainLobby", Game.Lines);
    }

    [Fact]
    public void Job2_SerialCode_EmptyLightsTheFieldAndSendsNothing_AWrongCodeIsRefused()
    {
        using var g = new Game();
        var d = Launch(g);
        // Only lines logged after this point are searched, so an earlier error,0 cannot satisfy
        // the check below.
        int before = Game.Lines.Count;
        g.Do("call DemoRegister DemoRegister.UpdateIndexData");
        g.Wait(0.5f);
        Assert.True(d.errors[0].activeSelf);
        Assert.False(d.MessageBox.activeSelf);
        Assert.DoesNotContain("error,0", Game.Lines.Skip(before));

        g.Do("type input_account 12345");
        g.Do("call DemoRegister DemoRegister.UpdateIndexData");
        g.Wait(0.5f);
        Assert.Contains("error,0", Game.Lines);
        Assert.True(d.MessageBox.activeSelf);
        Assert.Equal("序號輸入錯誤", d.msg_txt.text);
    }

    [Fact]
    public void Job3_Registration_MissingFieldsAreLitAndNothingIsSent()
    {
        using var g = new Game();
        var d = Launch(g);
        g.Do("type input_name 王小明");
        g.Do("call DemoRegister DemoRegister.UpdateAllData");
        g.Wait(0.5f);
        // With only the name typed, the form logs its incomplete-data line, lights errors[2] and
        // hints[4], and requests no SMS code.
        Assert.Contains("資料不全", Game.Lines);
        Assert.False(d.errors[1].activeSelf);
        Assert.True(d.errors[2].activeSelf);
        Assert.False(d.errors[4].activeSelf);
        Assert.True(d.hints[4].activeSelf);
        Assert.Null(g.Server.IssuedCode("0912345678"));
        Assert.False(d.MessageBox.activeSelf);
    }

    [Fact]
    public void Job3_Registration_SmsCodeThenWrongCodeThenRightCodeRegisters()
    {
        using var g = new Game();
        var d = Launch(g);
        Fill(g, "0000");
        g.Do("call DemoRegister DemoRegister.UpdatePhone");
        g.Wait(0.5f);
        Assert.True(d.RegisterPanel.activeSelf);
        var code = g.Server.IssuedCode("0912345678");
        Assert.NotNull(code);

        // Picks a code sure to differ from the issued one: 1111 if 0000 was issued, otherwise
        // 0000.
        g.Do("type input_password " + (code == "0000" ? "1111" : "0000"));
        g.Do("call DemoRegister DemoRegister.UpdateAllData");
        g.Wait(0.5f);
        Assert.Equal("驗證碼錯誤", d.msg_txt.text);

        g.Do("type input_password " + code);
        g.Do("call DemoRegister DemoRegister.UpdateAllData");
        g.Wait(0.5f);
        // MessageBoxes[1] showing marks a finished registration, and the form closes.
        Assert.True(d.MessageBoxes[1].activeSelf);
        Assert.False(d.RegisterPanel.activeSelf);
    }

    /// <summary>
    /// Types all six form fields in order, with the given code going into the password field used
    /// for the SMS code.
    /// </summary>
    static void Fill(Game g, string code)
    {
        foreach (var (field, text) in new[] { ("input_name", "王小明"), ("input_phone", "0912345678"), ("input_password", code),
            ("input_city1", "台北市"), ("input_city2", "大安區"), ("input_age", "5") })
            g.Do("type " + field + " " + text);
    }

    /// <summary>
    /// Requests a code with the password field empty, types the code the server issued, submits and
    /// requires the success box.
    /// </summary>
    static void Register(Game g, DemoRegister d)
    {
        Fill(g, "");
        g.Do("call DemoRegister DemoRegister.UpdatePhone");
        g.Wait(0.5f);
        g.Do("type input_password " + g.Server.IssuedCode("0912345678"));
        g.Do("call DemoRegister DemoRegister.UpdateAllData");
        g.Wait(0.5f);
        Assert.True(d.MessageBoxes[1].activeSelf);
    }
}
