/*
 * Checks the rules carried by CommonConsts' level tables and random draws: lock-on and missile
 * prices and caps, ball numbers per bit type, hexa and bonus draws, boss choices, boost firing,
 * gravity steps and login bonuses. Random getters are sampled through Draw, which reseeds
 * UnityEngine.Random with 7 before each sample, so every run sees the same sequence. Assertions
 * then look at a sample's minimum, maximum, distinct values or counts rather than at single draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Rules carried by CommonConsts' tables and getters.
public class CommonConstsTests
{
    /// <summary>
    /// Only BitType and HexaMode are set; every other ChapterParameter field keeps its default.
    /// </summary>
    static ChapterParameter Param(BIT_TYPE bits, bool hexa = false)
    {
        return new ChapterParameter { BitType = bits, HexaMode = hexa };
    }

    /// <summary>
    /// Reseeding before each sample makes counts such as "over 1000 of 2000" repeatable, and two
    /// Draw calls in one test both start from the same seed.
    /// </summary>
    static List<int> Draw(int count, Func<int> draw)
    {
        UnityEngine.Random.InitState(7);
        return Enumerable.Range(0, count).Select(_ => draw()).ToList();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PricesRiseLevelByLevelAndEndAtTheTopLevel(bool lockon)
    {
        // Both getters take the current level and return the price of the next one; lock-on levels
        // start at 1 because one lock is already owned, missile speed at 0.
        Func<int, int> price = lockon ? CommonConsts.GetNextLockonPrice : CommonConsts.GetNextMissilePrice;
        int first = lockon ? 1 : 0;
        int max = lockon ? CommonConsts.GetLockOnLevelMax() : CommonConsts.GetMissileSpeedLevelMax();

        // Prices must rise strictly: with a cap of 5 and lock-on, levels 2, 3 and 4 are compared
        // with 1, 2 and 3, and price(5) and price(6) must both be -1, meaning no further purchase.
        for (int level = first + 1; level < max; level++)
            Assert.True(price(level) > price(level - 1), "level " + level);
        Assert.True(price(first) > 0);
        Assert.Equal(-1, price(max));
        Assert.Equal(-1, price(max + 1));
    }

    [Fact]
    public void LevelsGiveMoreLocksAndFasterMissilesUpToTheirCaps()
    {
        int lockMax = CommonConsts.GetLockOnLevelMax();
        int speedMax = CommonConsts.GetMissileSpeedLevelMax();
        // The power-up icons hold 10 lock-on markers.
        Assert.InRange(lockMax, 2, 10);
        // The lock count equals the level itself, and a level past the cap is held at the cap's
        // count.
        for (int level = 1; level <= lockMax; level++)
            Assert.Equal(level, CommonConsts.GetLockOnCount(level));
        Assert.Equal(lockMax, CommonConsts.GetLockOnCount(lockMax + 1));

        for (int level = 1; level <= speedMax; level++)
            Assert.True(CommonConsts.GetMissileSpeed(level) > CommonConsts.GetMissileSpeed(level - 1), "level " + level);
        Assert.True(CommonConsts.GetMissileSpeed(0) > 0);
        // A speed level past the cap gives the cap's speed, not a higher one.
        Assert.Equal(CommonConsts.GetMissileSpeed(speedMax), CommonConsts.GetMissileSpeed(speedMax + 1));
    }

    [Theory]
    [InlineData(BIT_TYPE.BIT_2, 1, 3)]
    [InlineData(BIT_TYPE.BIT_8, 1, 15)]
    [InlineData(BIT_TYPE.BIT_1, 3, 7)]
    public void BallNumbersCoverTheBitRangeAndNeverPass15(BIT_TYPE bits, int mainStage, int max)
    {
        // 2000 draws must hit 0, the maximum and every value between: 0..3 for 2 bits, 0..15 for 8
        // bits, and 0..7 for 1 bit at main stage 3, so the main stage as well as the bit type sets
        // the range.
        List<int> numbers = Draw(2000, () => CommonConsts.GetBallNumber(Param(bits), mainStage, false));
        Assert.Equal(0, numbers.Min());
        Assert.Equal(max, numbers.Max());
        Assert.Equal(max + 1, numbers.Distinct().Count());
    }

    [Fact]
    public void HexaModeRaisesTheShareOf10To15()
    {
        List<int> hexa = Draw(2000, () => CommonConsts.GetBallNumber(Param(BIT_TYPE.BIT_4, true), 1, false));
        List<int> dec = Draw(2000, () => CommonConsts.GetBallNumber(Param(BIT_TYPE.BIT_4), 1, false));
        Assert.InRange(hexa.Max(), 0, 15);
        // More than half of the hexa sample lies in 10..15, less than half of the plain sample.
        Assert.True(hexa.Count(n => n >= 10) > 1000);
        Assert.True(dec.Count(n => n >= 10) < 1000);
        // A hexa stage of fewer bits still draws over four, so A..F show at once.
        Assert.Equal(15, Draw(500, () => CommonConsts.GetBallNumber(Param(BIT_TYPE.BIT_2, true), 1, false)).Max());
    }

    [Fact]
    public void BonusStageBallsHaveOneBitEach()
    {
        // Bonus draws (last argument true) on a 4-bit stage give only the single-bit values 1, 2,
        // 4 and 8, never 0 or a mix of bits.
        List<int> numbers = Draw(1000, () => CommonConsts.GetBallNumber(Param(BIT_TYPE.BIT_4), 2, true));
        Assert.Equal(new[] { 1, 2, 4, 8 }, numbers.Distinct().OrderBy(n => n));
    }

    [Fact]
    public void BossesAreOnlyTypesWithAPrefab()
    {
        // Boss parameters are built first, before GetBossTypes and GetMinibossType are asked.
        CommonConsts.InitBossParam();
        BIT_TYPE[] prefabs = { BIT_TYPE.BIT_5, BIT_TYPE.BIT_6, BIT_TYPE.BIT_8 };
        // GameManager passes main stages 1..10.
        for (int mainStage = 1; mainStage <= 10; mainStage++)
        {
            BIT_TYPE[] bosses = CommonConsts.GetBossTypes(mainStage);
            Assert.NotEmpty(bosses);
            Assert.All(bosses, b => Assert.Contains(b, prefabs));
            Assert.Contains(CommonConsts.GetMinibossType(mainStage), prefabs);
        }
    }

    [Fact]
    public void BoostFiresWhenForcedAndOtherwiseOnlySometimes()
    {
        // Forced (last argument true), every draw is above 1; unforced, the sample must hold both
        // 0 and values above 1.
        Assert.All(Draw(200, () => CommonConsts.GetBoostIsFire(BOOST_RATE.LOW, BOOST_CREATE.SMALL, true)), n => Assert.True(n > 1));
        List<int> rolled = Draw(400, () => CommonConsts.GetBoostIsFire(BOOST_RATE.LOW, BOOST_CREATE.SMALL, false));
        Assert.Contains(0, rolled);
        Assert.Contains(rolled, n => n > 1);
    }

    [Fact]
    public void EachGravityStepFallsFaster()
    {
        // CreateBitBall speeds balls up by adding steps to BALL_GRAVITY and caps at ULTRA_FAST.
        for (int g = 1; g <= 6; g++)
            Assert.True(CommonConsts.GetBallGravity((BALL_GRAVITY)g) > CommonConsts.GetBallGravity((BALL_GRAVITY)(g - 1)));
    }

    [Fact]
    public void LoginBonusGrowsWithEachLevel()
    {
        Assert.True(CommonConsts.GetLoginBonus(2, 0) > CommonConsts.GetLoginBonus(1, 0));
        // Each argument raises the bonus on its own: the first with the second held at 0, the
        // second with the first held at 1.
        Assert.True(CommonConsts.GetLoginBonus(1, 1) > CommonConsts.GetLoginBonus(1, 0));
    }
}
