/*
 * Drives a Scene with the same text commands the console host reads and checks the lines each
 * command returns, that is, the properties that changed since the command before it. xUnit creates
 * a new JobTests instance for each test, so every test starts from the scene's initial state with
 * the clock at zero. Several commands can run in one call and their outputs are joined, so
 * assertions slice the result with ranges to skip lines produced by earlier commands.
 */
using System.Collections.Generic;
using Xunit;

// The stand-in's clock is static, as the engine's is, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job runs through the example's scene as the host joins it; asserts read the
/// changes that the scene reports.</summary>
public class JobTests
{
    private readonly Scene scene = new Scene();

    /// <summary>
    /// Outputs are joined in command order, so an index into the result depends on how many lines
    /// the earlier commands produced.
    /// </summary>
    private List<string> Run(params string[] lines)
    {
        List<string> output = new List<string>();
        foreach (string line in lines) output.AddRange(scene.Run(line));
        return output;
    }

    [Fact]
    public void LoginShowsMenuOnlyWhenBothFieldsAreFilled()
    {
        // "[1..]" drops the one line that typing the user name produces. The click, with only that
        // field filled, must then report nothing.
        Assert.Empty(Run("type LoginControl_M.usernameInput teacher", "LoginControl_M.OnClickButtonLogin")[1..]);
        // Each type command produces one line, so "[2..]" leaves only the click's output. A
        // password with an emptied user name changes nothing.
        Assert.Empty(Run("type LoginControl_M.passwordInput 123", "type LoginControl_M.usernameInput", "LoginControl_M.OnClickButtonLogin")[2..]);
        // The password typed earlier is still in its field, because the scene carries over between
        // calls within a test.
        Assert.Equal(new[] { "Login active = False", "Menu active = True" },
            Run("type LoginControl_M.usernameInput teacher", "LoginControl_M.OnClickButtonLogin")[1..]);
    }

    [Fact]
    public void ExitRaisesQuitting()
    {
        // Quitting changes no property, so the only line is the notice Run appends.
        Assert.Equal(new[] { "Application quit" }, Run("ExitScene_M.OnClickButtonExit"));
        Assert.True(scene.Quit);
    }

    [Fact]
    public void NextPanelPlaysClickAndShowsChooser()
    {
        // Logs in first; this output is not checked.
        Run("type LoginControl_M.usernameInput teacher", "type LoginControl_M.passwordInput 123", "LoginControl_M.OnClickButtonLogin");
        // The two active flags come before the audio line, in the order Snapshot adds keys.
        Assert.Equal(new[] { "Menu active = False", "Chooser active = True", "SecondPanel_M.myAudio audio playing = True" },
            Run("SecondPanel_M.OnClickButton"));
    }

    [Fact]
    public void ChooserShowsOnlyTheChosenPanel()
    {
        // Shows Danxiang first, so that the next choice has something to hide.
        Run("ThreePanel_M.OnClickButton 0");
        // Index 2 shows Zaixian, the third of myObjs. Panels that were already hidden report
        // nothing.
        Assert.Equal(new[] { "Danxiang active = False", "Zaixian active = True" }, Run("ThreePanel_M.OnClickButton 2"));
    }

    [Fact]
    public void ReturnShowsMenuAndHidesChooser()
    {
        // Works without logging in, since handlers are called directly.
        Run("SecondPanel_M.OnClickButton");
        Assert.Equal(new[] { "Menu active = True", "Chooser active = False" }, Run("ReturnButton_M.OnClickReturnButton"));
    }

    [Fact]
    public void SingleTopicPlaysNarrationThenVideoThenDialogue()
    {
        // Danxiang is still hidden here, yet the handler runs. Index 1 picks topic1, animator
        // state "001" and Bool01.
        Assert.Equal(new[] { "DanxiangPanel_M.imageObj[1] active = True", "DanxiangPanel_M.myAudio audio clip = topic1",
            "DanxiangPanel_M.myAudio audio playing = True", "DanxiangPanel_M.myObj state = 001", "DanxiangPanel_M.myObj Bool01 = True" },
            Run("DanxiangPanel_M.OnClickButton 1"));
        // The video clip follows the topic chosen before, index 1.
        Assert.Equal(new[] { "DanxiangPanel_M.videoObj active = True", "DanxiangPanel_M.videoObj video clip = video1", "DanxiangPanel_M.videoObj video playing = True" },
            Run("DanxiangPanel_M.OnClickShowMov"));
        Assert.Equal(new[] { "DanxiangPanel_M.fromObj active = True", "DanxiangPanel_M.playerObj active = False",
            "DanxiangPanel_M.videoObj active = False", "DanxiangPanel_M.myAudio audio playing = False" },
            Run("DanxiangPanel_M.OnClickShowFrom"));
        // Choosing another topic hides the earlier image. Contains is used because the other lines
        // are not checked.
        Assert.Contains("DanxiangPanel_M.imageObj[1] active = False", Run("DanxiangPanel_M.OnClickButton 0"));
    }

    [Fact]
    public void SingleTopicTwoSwitchesAnimationAndResetForgetsTopic()
    {
        // With no topic chosen yet, asking for the video changes nothing.
        Assert.Empty(Run("DanxiangPanel_M.OnClickShowMov"));
        // "[^7..]" keeps the seven lines from the third command, after choosing topic 0 and then
        // showing the player view.
        Assert.Equal(new[] { "DanxiangPanel_M.fromObj active = False", "DanxiangPanel_M.playerObj active = True", "DanxiangPanel_M.myAudio audio clip = topic2",
            "DanxiangPanel_M.myAudio audio playing = True", "DanxiangPanel_M.myObj state = 000", "DanxiangPanel_M.myObj Bool00 = True", "DanxiangPanel_M.myObj Bool01 = False" },
            Run("DanxiangPanel_M.OnClickButton 0", "DanxiangPanel_M.OnClickShowFrom", "DanxiangPanel_M.OnClickButton 2")[^7..]);
        // Bool01 was already false, so the reset reports only Bool00 among the parameters.
        Assert.Equal(new[] { "DanxiangPanel_M.myAudio audio playing = False", "DanxiangPanel_M.myObj state = Stand",
            "DanxiangPanel_M.myObj Bool00 = False" },
            Run("DanxiangPanel_M.OnClickRestButton"));
        // After the reset the topic is forgotten again, so the video shows nothing.
        Assert.Empty(Run("DanxiangPanel_M.OnClickShowMov"));
    }

    [Fact]
    public void AssessmentUnlocksAnswersOnceNarrationHasEnded()
    {
        // The narration is 3 s long and starts at Time.time 0.
        Run("ThreePanel_M.OnClickButton 1", "KaohePanel_M.OnClickKaoHe");
        // 174 frames reach 2.9 s, still under 3 s, so nothing changes yet.
        Assert.Empty(Run("wait 2.9"));
        // 12 more frames reach 3.1 s. The narration stops counting as playing and the three
        // buttons become interactable.
        Assert.Equal(new[] { "KaohePanel_M.myAudio audio playing = False", "KaohePanel_M.myButtonS[0] interactable = True",
            "KaohePanel_M.myButtonS[1] interactable = True", "KaohePanel_M.myButtonS[2] interactable = True" },
            Run("wait 0.2"));
    }

    [Fact]
    public void AssessmentResetRelocksAndViewsSwitch()
    {
        Run("ThreePanel_M.OnClickButton 1", "KaohePanel_M.OnClickKaoHe", "KaohePanel_M.OnClickShowMov");
        Assert.Equal(new[] { "KaohePanel_M.movObj active = False", "KaohePanel_M.myAudio audio playing = False",
            "KaohePanel_M.myObj state = Stand", "KaohePanel_M.myObj Bool01 = False", "KaohePanel_M.movObj video playing = False" },
            Run("KaohePanel_M.OnClickRestButton"));
        // After the reset the narration is stopped, so four seconds pass with the buttons still
        // locked.
        Assert.Empty(Run("wait 4"));
        Assert.Equal(new[] { "KaohePanel_M.movObj active = True", "KaohePanel_M.movObj video playing = True" }, Run("KaohePanel_M.OnClickShowMov"));
        Assert.Equal(new[] { "KaohePanel_M.fromObj active = True", "KaohePanel_M.playerObj active = False",
            "KaohePanel_M.movObj active = False", "KaohePanel_M.movObj video playing = False" },
            Run("KaohePanel_M.OnClickShowFrom"));
    }

    [Fact]
    public void ChatOpensSendsAsTeacherAndCloses()
    {
        Assert.Equal(new[] { "ZaixianPanel_M.myObj active = True" }, Run("ZaixianPanel_M.OnClickShowObj"));
        // "[1..]" skips the typed-text line. The message gains a speaker prefix and a line break,
        // shown escaped as \n.
        Assert.Equal(new[] { "ZaixianPanel_M.myText text = 教师:hello\\n" }, Run("type ZaixianPanel_M.myInput hello", "ZaixianPanel_M.OnClickSend")[1..]);
        Assert.Equal(new[] { "ZaixianPanel_M.myObj active = False" }, Run("ZaixianPanel_M.OnClickOffObj"));
    }

    [Fact]
    public void ChatIgnoresEmptyMessagesBreaksLinesAndSwitchesSpeaker()
    {
        // Sending with an empty input changes nothing.
        Assert.Empty(Run("ZaixianPanel_M.OnClickSend"));
        Assert.Equal(new[] { "ZaixianPanel_M.myButton sprite = student" }, Run("ZaixianPanel_M.OnClickSetSprite"));
        // The command types a backslash and n. The expected output shows a real line break between
        // a and b.
        Assert.Equal(new[] { "ZaixianPanel_M.myText text = 学生:a\\nb\\n" }, Run(@"type ZaixianPanel_M.myInput a\nb", "ZaixianPanel_M.OnClickSend")[1..]);
        Assert.Equal(new[] { "ZaixianPanel_M.myButton sprite = teacher" }, Run("ZaixianPanel_M.OnClickSetSprite"));
        // The new message is added after the earlier text.
        Assert.Equal(new[] { "ZaixianPanel_M.myText text = 学生:a\\nb\\n教师:c\\n" }, Run("type ZaixianPanel_M.myInput c", "ZaixianPanel_M.OnClickSend")[1..]);
    }

    [Fact]
    public void SelfStudyLessonOneUnlocksButtonsOnceItHasEnded()
    {
        // Lesson 2 first sets objs to false, true, true, false, so lesson 1 shows as four flag
        // changes.
        Run("ThreePanel_M.OnClickButton 3", "ZixuePanel_M.OnClickButton02");
        List<string> lesson = Run("ZixuePanel_M.OnClickButton01");
        Assert.Equal(new[] { "ZixuePanel_M.objs[0] active = True", "ZixuePanel_M.objs[1] active = False", "ZixuePanel_M.objs[2] active = False",
            "ZixuePanel_M.objs[3] active = True", "ZixuePanel_M.myAudio audio clip = lesson1" }, lesson[..5]);
        Assert.Contains("ZixuePanel_M.myObj02 state = 001", lesson);
        // The same timing as the assessment test: 2.9 s is still inside the 3 s clip.
        Assert.Empty(Run("wait 2.9"));
        Assert.Equal(new[] { "ZixuePanel_M.myAudio audio playing = False", "ZixuePanel_M.myButton01 interactable = True", "ZixuePanel_M.myButton02 interactable = True" },
            Run("wait 0.2"));
    }

    [Fact]
    public void SelfStudyOtherLessonsUnlockNothingAndResetClearsAll()
    {
        Run("ThreePanel_M.OnClickButton 3");
        // Lesson 3 changes no objs flags.
        Assert.Equal(new[] { "ZixuePanel_M.myAudio audio clip = lesson3", "ZixuePanel_M.myAudio audio playing = True", "ZixuePanel_M.myObj01 state = 002",
            "ZixuePanel_M.myObj01 Bool02 = True", "ZixuePanel_M.myObj02 state = 002", "ZixuePanel_M.myObj02 Bool02 = True" },
            Run("ZixuePanel_M.OnClickButton03"));
        Assert.Equal(new[] { "ZixuePanel_M.objs[0] active = False", "ZixuePanel_M.objs[1] active = True", "ZixuePanel_M.objs[2] active = True",
            "ZixuePanel_M.objs[3] active = False", "ZixuePanel_M.myAudio audio clip = lesson2", "ZixuePanel_M.myObj01 state = 003",
            "ZixuePanel_M.myObj01 Bool03 = True", "ZixuePanel_M.myObj02 state = 003", "ZixuePanel_M.myObj02 Bool03 = True" },
            Run("ZixuePanel_M.OnClickButton02"));
        // Lesson 2 unlocks nothing, so after 4 s only the audio stops.
        Assert.Equal(new[] { "ZixuePanel_M.myAudio audio playing = False" }, Run("wait 4"));
        List<string> reset = Run("ZixuePanel_M.OnClickButton01", "ZixuePanel_M.OnClickRestButton", "wait 4");
        // Resetting before lesson 1's clip ends keeps both buttons locked.
        Assert.DoesNotContain("ZixuePanel_M.myButton01 interactable = True", reset);
        // "[^8..^4]" takes the four lines that sit eighth to fifth from the end: myObj01's state
        // back to Stand and all three bools cleared.
        Assert.Equal(new[] { "ZixuePanel_M.myObj01 state = Stand", "ZixuePanel_M.myObj01 Bool01 = False", "ZixuePanel_M.myObj01 Bool02 = False",
            "ZixuePanel_M.myObj01 Bool03 = False" }, reset[^8..^4]);
    }
}
