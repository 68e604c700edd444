/*
 * Gives a point value for each object name. Unity's "(Clone)" suffix is stripped before the
 * lookup. Unknown names log a warning and score DefaultPoints, which is 0.
 */
using System;
using System.Collections.Generic;

public class ScoreChart {

  /// <summary>
  /// Public so callers can look up the love-touch score without repeating the literal.
  /// </summary>
  public static readonly string PointsKeyLoveTouch = "LoveTouch";

  private static readonly int DefaultPoints = 0;
  /// <summary>
  /// Keys are exact, case-sensitive names. An entry with 0 and a missing name both score 0; only
  /// the missing name logs a warning.
  /// </summary>
  private static readonly Dictionary<string, int> PointsDictionary = new Dictionary<string, int>() {
    { "Bomb", 5 },
    { "StaticBomb", 5 },
    { "GasTank", 10 },
    { "BulletMine", 10 },
    { "Missile", 5 },
    { "ClawMissile", 5 },
    { "InsectSergeantMissile", 5 },
    { "InsectBarragerMissile", 5 },
    { "MissileWalkerMissile", 5 },
    { "Capsule", 0 },
    { "Shooter", 10 },
    { "Bomber", 50 },
    { "FragBomber", 100 },
    { "Ceraf", 80 },
    { "Barfer", 100 },
    { "Shrimp", 5 },
    { "Walker", 20 },
    { "MissileWalker", 20 },
    { "UmbrellaWalker", 20 },
    { "TurtleWalker", 80 },
    { "JumboWalker", 100 },
    { "UndeadWalker", 0 },
    { "UndeadMissileWalker", 0 },
    { "Insect", 5 },
    { "MultiShotInsect", 10 },
    { "IceInsect", 12 },
    { "InsectSergeant", 15 },
    { "IceSergeant", 25 },
    { "WoolySergeant", 25 },
    { "InsectBarrager", 100 },
    { "AsteroidBarrager", 100 },
    { "FireInsect", 20 },
    { "UnidirectionalShooter", 40 },
    { "ArmouredInsect", 100 },
    { "ChomperLarva", 5 },
    { "EggSacGrounded", 0 },
    { "EggSacFloating", 0 },
    { "BubbleFish", 80 },
    { "MissileBoater", 20 },
    { "UmbrellaBoater", 20 },
    { "WaterJumper", 20 },
    { "SpinnyShooter", 100 },
    { "UrsaMajor", 2000 },
    { "ArmouredQueen", 500 },
    { "Sumo", 400 },
    { "MissileSumo", 400 },
    { "Segment1Head", 2000 },
    { "Segment3BodyVulnerable", 0 },
    { "Segment6BodyVulnerable", 0 },
    { "Segment9BodyVulnerable", 0 },
    { "Asteroid", 0 },
    { "AsteroidIce", 0 },
    { "Jail", 0 },
    { "JailFloating", 0 },
    { "JailUnderwater", 0 },
    { "Egg", 0 },
    { "ShrimpPod", 0 },
    { "HealthFlower", 0 },
    { "PowerupPodCaseEngineVulnerable", 0 },
    { PointsKeyLoveTouch, 1 },
    { "FriendMacGuffin", 500 },
  };

  public static int GetPoints(string name) {
    // Every "(Clone)" occurrence is removed, so "Bomber(Clone)" looks up "Bomber" and returns 50.
    name = name.Replace("(Clone)", string.Empty);
    int result;
    if (PointsDictionary.TryGetValue(name, out result)) {
      return result;
    }
    else {
      Debugger.LogWarning("COULD NOT FIND POINTS: "  + name);
      return DefaultPoints;
    }
  }
}
