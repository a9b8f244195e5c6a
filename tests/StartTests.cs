/*
 * Runs MainController from scratch with no stored address. Cancelling its address prompt opens no
 * registration screen. Answering the prompt stores the address and opens a screen that asks for
 * #getactivation, and a later start with the address stored skips the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : AppTest
{
    [Fact]
    public void StartAsksForTheAddressThenOpensRegistration()
    {
        new GameObject("UDPConnection").AddComponent<UDPConnection>();
        Start();
        Click(Root("MessageBox(Clone)"), "MessageBoxError/InputForm/ExitButton");
        Frames();
        Assert.Null(Root("RegistrationScreen(Clone)"));

        Start();
        var box = Root("MessageBox(Clone)");
        Get<InputField>(box, "MessageBoxError/InputForm/InputField").text = Ip;
        Click(box, "MessageBoxError/InputForm/RepeatButton");
        Frames();
        Assert.Equal(Ip, PlayerPrefs.GetString("ip"));
        Assert.NotNull(Root("RegistrationScreen(Clone)"));
        Assert.Equal("#getactivation", Next());

        // Renaming the first screen lets Root tell it apart from the one the third start opens.
        Root("RegistrationScreen(Clone)").name = "Earlier";
        Start();
        Assert.Null(Root("MessageBox(Clone)"));
        Assert.NotNull(Root("RegistrationScreen(Clone)"));
        Assert.Equal("#getactivation", Next());
    }

    static void Start()
    {
        // Two frames give the controller time to show its prompt or its screen.
        new GameObject("MainController").AddComponent<MainController>().RegistrationScreenPref = Prefabs.RegistrationScreenPref;
        Frames(2);
    }
}
