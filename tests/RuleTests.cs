// The rules that the jobs rest on: fights, births, the edges of the area, fleeing and chasing.
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : SceneTest
{
    [Fact]
    public void The_winner_pays_500_less_50_a_point_of_margin_and_equal_attack_flips_a_coin_on_each_side()
    {
        // In the left pair the prey's attack of 34 meets 30, a margin of 4, so the prey pays 500 −
        // 200 = 300 from its 999. In the right pair both attacks are 30, so each side either dies
        // or is left with 999 − 500.
        var strongPrey = PreyAt(-10, 0, size: 20, strength: 14);
        var weakPredator = PredatorAt(-9.9f, 0, size: 20, strength: 10);
        var prey = PreyAt(10, 0, size: 20, strength: 10);
        var predator = PredatorAt(10.1f, 0, size: 20, strength: 10);
        Engine.Step();

        Assert.DoesNotContain(weakPredator.gameObject, Tagged("Predator"));
        Assert.Equal(999 - (500 - 4 * 50), strongPrey.energyLevel);
        Assert.True(!Tagged("Animal").Contains(prey.gameObject) || prey.energyLevel == 999 - 500);
        Assert.True(!Tagged("Predator").Contains(predator.gameObject) || predator.energyLevel == 999 - 500);
    }

    [Fact]
    public void Creatures_give_birth_after_their_interval_with_energy_above_size_x_40_to_children_near_their_traits()
    {
        // Size 20 gives birth every 65 frames; energy 1000 less 1 a frame stays above 800, less 4 does not.
        var parent = PreyAt(-10, -10, size: 20, strength: 5, speed: 0, perception: 1);
        // An areaBounds of 15 is expected to pass to the child.
        parent.areaBounds = 15;
        PreyAt(10, 10, size: 20, strength: 5, speed: 0, perception: 4);
        var hunter = PredatorAt(10, -10, size: 20, strength: 10);
        Steps(64);
        Assert.Equal(2, Tagged("Animal").Length);
        Assert.Single(Tagged("Predator"));

        // At frame 65 the first prey and the predator each give birth, and the second prey does
        // not.
        Engine.Step();
        Assert.Equal(3, Tagged("Animal").Length);
        Assert.Equal(2, Tagged("Predator").Length);
        // The child is told apart by its name. Its speed, strength and perception must lie within
        // 1 of the parent's, and its size within 10.
        var child = Tagged("Animal").Single(a => a.name == "Animal").GetComponent<Move>();
        Assert.InRange(child.speed, 0, 1);
        Assert.InRange(child.strength, 4, 6);
        Assert.InRange(child.perception, 0, 2);
        Assert.InRange(child.size, 10, 30);
        Assert.Equal(15, child.areaBounds);
        // Traits bred from 0 stay at 0 or above.
        var pup = Tagged("Predator").Single(p => p != hunter.gameObject).GetComponent<Predator>();
        Assert.InRange(pup.speed, 0, 1);
    }

    [Fact]
    public void Creatures_are_held_at_the_edges_of_the_area()
    {
        // A coordinate of 25 lies outside the bounds of 20. The frame clamps only that axis and
        // leaves the other coordinate as it was.
        var prey = PreyAt(25, 3, size: 20);
        var predator = PredatorAt(3, -25, size: 20);
        Engine.Step();
        Assert.Equal((20f, 3f), (prey.transform.position.x, prey.transform.position.z));
        Assert.Equal((3f, -20f), (predator.transform.position.x, predator.transform.position.z));
    }

    [Fact]
    public void A_prey_heads_for_the_nearest_food_and_flees_a_predator_whose_attack_is_at_least_its_own()
    {
        // The food at -7 is 3 away and the food at -12 only 2, so the nearer one at -12 is chosen.
        var hungry = PreyAt(-10, 0, size: 20, perception: 5);
        FoodAt(-7, 0, 0);
        FoodAt(-12, 0, 0);
        // An attack of 30 against the predator's 30 means flight: the waypoint 8 is the prey's 10
        // pushed back by the predator's offset of 2. The bold prey's attack of 31 is higher, so it
        // does not flee.
        var wary = PreyAt(10, 0, size: 20, strength: 10, perception: 5);
        PredatorAt(12, 0, size: 20, strength: 10);
        var bold = PreyAt(10, 10, size: 20, strength: 11, perception: 5);
        PredatorAt(12, 10, size: 20, strength: 10);
        Engine.Step();

        Assert.Equal(-12, hungry.wayPoint.x);
        Assert.Equal(8, wary.wayPoint.x);
        Assert.NotEqual(8, bold.wayPoint.x);
    }

    [Fact]
    public void A_predator_runs_from_prey_whose_attack_is_not_below_its_own()
    {
        // Equal attacks of 30 make the predator run, and ten frames at 0.1 take it past -0.9.
        PreyAt(4, 0, size: 20, strength: 10);
        var predator = PredatorAt(0, 0, size: 20, strength: 10, speed: 6, perception: 5);
        Steps(10);
        Assert.True(predator.transform.position.x < -0.9f);
    }
}
