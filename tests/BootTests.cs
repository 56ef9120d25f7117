/*
 * Checks what the game shows right after it starts. By default it reaches the login screen. When
 * the served version file is newer and the update check is on, it shows an update prompt instead,
 * and both the message link and OK open the served address.
 */
using System.IO;
using Xunit;

public class BootTests
{
    [Fact]
    public void J1_StartReachesTheLoginScreenAndClosesTheUpdateScreen()
    {
        using (var game = new GameSession())
        {
            game.Do("wait 1");
            string screen = game.Do("show");
            Assert.Contains("UILoginView(Clone)/verlayout/InputField_user", screen);
            Assert.Contains("InputField_passw", screen);
            Assert.Contains("ButtonStart", screen);
            Assert.Contains("ButtonReg", screen);
            Assert.DoesNotContain("UIABundleUpdate", screen);
        }
    }

    [Fact]
    public void J2_NewerServedVersionAsksForTheUpdateAndOkOpensTheLink()
    {
        string serverDir = GameSession.NewDir();
        // The version file is written before the session starts, so the update check finds it on
        // its first request.
        File.WriteAllText(Path.Combine(serverDir, "version.json"), "{\"version\":\"1.2.0\",\"url\":\"http://127.0.0.1:8090/download\"}");
        using (var game = new GameSession(checkUpdate: true, serverDir: serverDir))
        {
            game.Do("wait 1");
            string screen = game.Do("show");
            Assert.Contains("comfigCancel/Text_message text=\"有新版本更新了！！", screen);
            Assert.DoesNotContain("UILoginView", screen);
            // the link in the text and the OK button both open the served address
            Assert.Contains("OpenURL: http://127.0.0.1:8090/download", game.Do("click Text_message"));
            Assert.Contains("OpenURL: http://127.0.0.1:8090/download", game.Do("click Button_ok"));
        }
    }
}
