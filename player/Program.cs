// The player: loads the scene, then reads the user's input one line at a time until doExitGame or
// the end of input. Debug.Log's lines go to standard error; the stats panel to standard output.
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

// Application.Quit raises quitting, so a button that calls it stops the loop before another line
// is read.
var quit = false;
Application.quitting += () => quit = true;
MainScene.Load();
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    // At most two parts: the command word and the rest of the line, so "preySpawn 1 2" gives the
    // field the text "1 2".
    var words = line.Trim().Split(' ', 2);
    // Read anew for each line, since RestartGame builds a new GameManager.
    var manager = MainScene.Manager;
    Action button = words[0] switch
    {
        "StartGame" => manager.StartGame,
        "RestartGame" => manager.RestartGame,
        "doExitGame" => manager.doExitGame,
        _ => null,
    };
    // Any public GameManager field that holds a TMP_InputField works as a command. Other fields
    // and unknown words give null.
    var field = typeof(GameManager).GetField(words[0])?.GetValue(manager) as TMP_InputField;
    // A button runs inside one frame, after Start and before Update.
    if (button != null)
        Engine.Step(button);
    else if (field != null)
        field.text = words.Length > 1 ? words[1] : "";
    else if (words[0] == "wait" && words.Length > 1 && float.TryParse(words[1], CultureInfo.InvariantCulture, out var seconds))
    {
        // The seconds become rounded frames, so "wait 0.1" steps 6.
        Engine.Run(seconds);
        Print(manager.barManager.GetComponent<Bar>());
    }
    else if (words[0] != "")
        Console.WriteLine("commands: <field> <text> (areaField, preySpawn, predSpawn, foodSpawn, foodSpawnT), StartGame, RestartGame, doExitGame, wait <seconds>");
}

static void Print(Bar b)
{
    if (!b.gameObject.activeSelf)
    {
        Console.WriteLine("(the stats panel is hidden until StartGame)");
        return;
    }
    // A null bar marks a population line, which is printed alone. The other lines are indented,
    // padded to 20 characters and followed by the fill to two decimals, as in "Speed: 2.67 … bar
    // 0.27".
    foreach (var (text, bar) in new[]
    {
        (b.preyPop, null), (b.speedText, b.speedBar), (b.strengthText, b.strengthBar), (b.percText, b.percBar), (b.sizeText, b.sizeBar),
        (b.predPop, (UnityEngine.UI.Image)null), (b.pspeedText, b.pspeedBar), (b.pstrengthText, b.pstrengthBar), (b.ppercText, b.ppercBar), (b.psizeText, b.psizeBar),
    })
        Console.WriteLine(bar == null ? text.text : $"  {text.text,-20} bar {bar.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)}");
}
