// One short test a job of the game, through its own scripts as the player joins them.
using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Time in these tests is counted in frames: Engine.Step is one frame, and Engine.Run(s) steps s ×
/// 60 frames, rounded.
/// </summary>
public class JobTests : SceneTest
{
    [Fact]
    public void StartGame_spawns_the_setup_in_the_area_and_shows_the_stats_panel()
    {
        // Both manager objects must start inactive. After StartGame only the stats panel is
        // active, and the spawn object is inactive again.
        Assert.False(Manager.spawnManager.activeSelf);
        Assert.False(Manager.barManager.activeSelf);

        // The fields are given in the order area, prey, predators, food and food interval. An
        // interval of 100000 ms keeps any further food out of the test.
        StartGame("30", "6", "4", "5", "100000");

        var prey = Tagged("Animal");
        Assert.Equal(6, prey.Length);
        foreach (var p in prey)
        {
            var move = p.GetComponent<Move>();
            Assert.Equal("Prey", p.name);
            Assert.InRange(move.speed, 1, 9);
            Assert.InRange(move.strength, 1, 9);
            Assert.InRange(move.perception, 1, 14);
            Assert.InRange(move.size, 5, 49);
            Assert.Equal(30, move.areaBounds);
            Assert.InRange(p.transform.position.x, -30, 30);
            Assert.InRange(p.transform.position.z, -30, 30);
        }
        var predators = Tagged("Predator");
        Assert.Equal(4, predators.Length);
        foreach (var predator in predators.Select(p => p.GetComponent<Predator>()))
        {
            Assert.InRange(predator.speed, 5, 9);
            Assert.InRange(predator.strength, 10, 19);
            Assert.InRange(predator.perception, 1, 14);
            Assert.InRange(predator.size, 20, 99);
            Assert.Equal(30, predator.areaBounds);
        }
        Assert.Equal(5, Tagged("Food").Length);
        Assert.True(Manager.barManager.activeSelf);
        Assert.False(Manager.spawnManager.activeSelf);
        // An area of 30 gives a plane scale of 6, a fifth of the area.
        Assert.Equal(6, Manager.plane.transform.localScale.x, 3);
        Assert.Equal(6, Manager.plane.transform.localScale.z, 3);
    }

    [Fact]
    public void A_bad_setup_field_is_logged_and_spawns_nothing_until_it_is_mended()
    {
        // The FormatException from "many" is caught by the frame and logged rather than failing
        // the test. No creature or food may spawn, even though the other fields are valid.
        StartGame("20", "many", "2", "2", "500");

        Assert.Contains("FormatException", log.ToString());
        Assert.Empty(Tagged("Animal"));
        Assert.Empty(Tagged("Predator"));
        Assert.Empty(Tagged("Food"));

        // Only the bad field is mended. The others keep their text, and StartGame is pressed
        // again.
        Manager.preySpawn.text = "3";
        Engine.Step(Manager.StartGame);
        Assert.Equal(3, Tagged("Animal").Length);
    }

    [Fact]
    public void Food_keeps_coming_every_foodSpawnT_milliseconds()
    {
        // With no starting food, an interval of 500 ms over 2 seconds (120 frames) must give four.
        StartGame("20", "0", "0", "0", "500");
        Engine.Run(2);
        Assert.Equal(4, Tagged("Food").Length);
    }

    [Fact]
    public void The_stats_panel_shows_populations_rounded_averages_and_scaled_bars_every_two_seconds()
    {
        StartGame("20", "0", "0", "0", "100000");
        PreyAt(-10, -10, size: 40, strength: 3, speed: 2, perception: 1);
        PreyAt(10, 10, size: 41, strength: 4, speed: 3, perception: 2);
        PreyAt(-10, 10, size: 45, strength: 5, speed: 3, perception: 2);
        PredatorAt(10, -10, size: 60, strength: 15, speed: 5, perception: 3);

        // 1.9 s is 114 frames, short of the two-second update, so the text is still empty. The 6
        // frames of the next 0.1 s reach the update.
        Engine.Run(1.9f);
        Assert.Equal("", Manager.barManager.GetComponent<Bar>().preyPop.text);
        Engine.Run(0.1f);

        var bar = Manager.barManager.GetComponent<Bar>();
        // Averages of the three prey: speed (2+3+3)/3 = 2.67, strength 12/3 = 4, perception 5/3 =
        // 1.67, size 126/3 = 42.
        Assert.Equal("Prey Population: 3", bar.preyPop.text);
        Assert.Equal("Speed: 2.67", bar.speedText.text);
        Assert.Equal("Strength: 4", bar.strengthText.text);
        Assert.Equal("Perception: 1.67", bar.percText.text);
        Assert.Equal("Size: 42", bar.sizeText.text);
        // The bars divide the averages by fixed maxima: speed 2.667/10 = 8/30, strength 4/10,
        // perception 1.667/15 = 5/45, size 42/100.
        Assert.Equal(8 / 30f, bar.speedBar.fillAmount, 3);
        Assert.Equal(0.4f, bar.strengthBar.fillAmount, 3);
        Assert.Equal(5 / 45f, bar.percBar.fillAmount, 3);
        Assert.Equal(0.42f, bar.sizeBar.fillAmount, 3);
        Assert.Equal("Predator Population: 1", bar.predPop.text);
        Assert.Equal("Strength: 15", bar.pstrengthText.text);
        // For the one predator the maxima differ: speed 5/10, strength 15/20, perception 3/15,
        // size 60/100.
        Assert.Equal(0.5f, bar.pspeedBar.fillAmount, 3);
        Assert.Equal(0.75f, bar.pstrengthBar.fillAmount, 3);
        Assert.Equal(0.2f, bar.ppercBar.fillAmount, 3);
        Assert.Equal(0.6f, bar.psizeBar.fillAmount, 3);
    }

    [Fact]
    public void A_prey_starts_from_its_size_then_moves_pays_speed_plus_perception_each_frame_and_starves()
    {
        var prey = PreyAt(0, 0, size: 20, strength: 3, speed: 6, perception: 4);
        Engine.Step();
        // Size 20 gives a scale of 0.2 (size/100) and an attack of 23 (size 20 plus strength 3).
        // Energy is 1000 less the frame's cost of 10, which is speed 6 plus perception 4.
        Assert.Equal(0.2f, prey.transform.localScale.x, 3);
        Assert.Equal(23, prey.attack);
        Assert.Equal(Color.blue, prey.GetComponent<Renderer>().material.color);
        Assert.Equal(65, prey.birthTime);
        Assert.Equal(1000 - 10, prey.energyLevel);

        var from = prey.transform.position;
        // Energy of 5000 is cut to 2000 before the frame's cost is taken. That is why 1990 is
        // expected, rather than 4990 or 2000.
        prey.energyLevel = 5000;
        Engine.Step();
        Assert.Equal(2000 - 10, prey.energyLevel);
        // Speed 6 × deltaTime 1/60 = 0.1 units in one frame.
        Assert.Equal(0.1f, Mathf.Sqrt((prey.transform.position - from).sqrMagnitude), 3);

        // Energy of 5 does not cover the cost of 10. The prey lasts through that frame and is gone
        // after the next one.
        prey.energyLevel = 5;
        Engine.Step();
        Assert.Single(Tagged("Animal"));
        Engine.Step();
        Assert.Empty(Tagged("Animal"));
    }

    [Fact]
    public void A_prey_eats_the_food_it_touches()
    {
        var prey = PreyAt(0, 0, size: 40);
        // Food 0.5 above the prey's centre touches it in the first frame. Size 40 starts at 2000
        // energy (size × 50, as size 20 gives 1000), pays 1 and gains the food's level.
        FoodAt(0, 0.5f, 0);
        Engine.Step();
        Assert.Equal(2000 - 1 + Manager.foodPrefab.GetComponent<Food>().foodLevel, prey.energyLevel);
        Assert.Empty(Tagged("Food"));
    }

    [Fact]
    public void In_a_fight_the_lower_attack_dies_and_the_predator_takes_the_prey_energy()
    {
        PreyAt(0, 0, size: 20, strength: 3);
        // At 0.1 apart the two touch in the first frame. The prey's attack is 23 and the
        // predator's is 30.
        var predator = PredatorAt(0.1f, 0, size: 20, strength: 10);
        Engine.Step();
        Assert.Empty(Tagged("Animal"));
        // A margin of 7 costs 500 - 350; the prey had 999 left.
        Assert.Equal(999 - 150 + 999, predator.energyLevel);
    }

    [Fact]
    public void A_predator_starts_red_and_chases_weaker_prey_in_its_perception()
    {
        PreyAt(4, 0, size: 10, strength: 1);
        // The predator's attack of 30 beats the prey's 11, and the prey at 4 is inside perception
        // 5. The predator pays speed 6 plus perception 5, which is 11 a frame.
        var predator = PredatorAt(0, 0, size: 20, strength: 10, speed: 6, perception: 5);
        Engine.Step();
        Assert.Equal(Color.red, predator.GetComponent<Renderer>().material.color);
        Assert.Equal(0.2f, predator.transform.localScale.x, 3);
        Assert.Equal(30, predator.attack);
        Assert.Equal(1000 - 11, predator.energyLevel);
        // Ten frames at 0.1 units a frame would reach 1, and the test asks for more than 0.9.
        Steps(9);
        Assert.True(predator.transform.position.x > 0.9f);
    }

    [Fact]
    public void The_perception_ring_widens_by_the_prey_perception()
    {
        // The ring's world width is the prey's 0.2 plus its perception of 7, which makes 7.2.
        var prey = PreyAt(0, 0, size: 20, perception: 7);
        Engine.Step();
        var ring = prey.transform.Cast<Transform>().Single().GetComponent<Renderer>();
        Assert.Equal(0.2f + 7, ring.bounds.size.x, 3);
        Assert.Equal(0.2f + 7, ring.bounds.size.z, 3);
    }

    [Fact]
    public void Food_turns_green_and_a_marker_turns_black_and_leaves_after_ten_frames()
    {
        var food = FoodAt(5, 0, 5);
        var marker = new GameObject("Marker") { tag = "Marker" };
        marker.AddComponent<Renderer>();
        marker.AddComponent<Marker>();
        // After nine frames the marker is still there and black. The tenth frame removes it.
        Steps(9);
        Assert.Equal(Color.green, food.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.black, marker.GetComponent<Renderer>().material.color);
        Assert.Single(Tagged("Marker"));
        Engine.Step();
        Assert.Empty(Tagged("Marker"));
    }

    [Fact]
    public void RestartGame_loads_the_scene_anew()
    {
        StartGame("20", "5", "2", "5", "500");
        var before = Manager;
        // The new scene is built at the end of this frame, so Manager is a new object whose fields
        // are empty.
        Engine.Step(Manager.RestartGame);

        Assert.NotSame(before, Manager);
        Assert.Empty(Tagged("Animal"));
        Assert.Empty(Tagged("Predator"));
        Assert.Empty(Tagged("Food"));
        Assert.Equal("", Manager.areaField.text);
        // A second later no food has come and the panel stays hidden, because the load clears the
        // old scene's coroutines along with its objects.
        Engine.Run(1);
        Assert.False(Manager.barManager.activeSelf);
        Assert.Empty(Tagged("Food"));
    }

    [Fact]
    public void doExitGame_ends_the_player()
    {
        // Runs the built player as its own process and reads its standard output. Debug lines go
        // to standard error, so they are not counted.
        var player = Process.Start(new ProcessStartInfo("dotnet", "Player.dll")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        });
        // Input stays open: only doExitGame can end the player before the last wait.
        player.StandardInput.Write("wait 0.1\ndoExitGame\nwait 0.1\n");
        player.StandardInput.Flush();
        Assert.True(player.WaitForExit(20000));
        // The first wait prints the hidden-panel line, and a second line would mean the last wait
        // ran after doExitGame. If quitting failed, the open input would keep ReadLine waiting and
        // WaitForExit would time out.
        Assert.Single(player.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries));
    }
}
