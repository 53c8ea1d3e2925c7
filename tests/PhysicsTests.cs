/*
 * Clicks Play and checks the enemy balls that move through Rigidbody2D. One test steps 30 × 60
 * frames and checks that each ball stays within 5 units on both axes, keeps a speed of 2.5 and
 * turns at least four times. The other test moves a ball out of the field and checks that it is
 * both removed from Enemies and destroyed.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The enemies in the field as GameFieldController.CreateLevel builds it (after Play).
    /// </summary>
    public class PhysicsTests : EngineFixture
    {
        private static EnemiesController Play()
        {
            var commands = new Commands(GameScene.Load(1), _ => { });
            Engine.Step();
            commands.Click("Play");
            return Object.FindObjectOfType<EnemiesController>();
        }

        [Fact]
        public void EnemiesBounceInsideTheOutlineAtTheirSpeedFor30Seconds()
        {
            var enemies = Play().Enemies;
            var balls = enemies.ToList();
            var bounces = new int[balls.Count];
            var last = balls.Select(x => x.GetComponent<Rigidbody2D>().velocity).ToArray();

            for (var frame = 0; frame < 30 * 60; frame++)
            {
                Engine.Step();
                for (var i = 0; i < balls.Count; i++)
                {
                    Vector2 position = balls[i].transform.position;
                    var velocity = balls[i].GetComponent<Rigidbody2D>().velocity;
                    Assert.True(Mathf.Abs(position.x) <= 5f && Mathf.Abs(position.y) <= 5f, $"ball {i} at {position} in frame {frame}");
                    Assert.Equal(2.5f, velocity.magnitude, 2);
                    // A turn is counted when the dot product with the previous velocity falls
                    // below 0.99 × speed². At speed 2.5 this means a dot under 6.1875, which is a
                    // turn of more than about 8°.
                    if (Vector2.Dot(velocity, last[i]) < 0.99f * velocity.sqrMagnitude)
                        bounces[i]++;
                    last[i] = velocity;
                }
            }

            // The list still holds the same balls, so none was dropped during the run.
            Assert.Equal(balls, enemies);
            Assert.All(bounces, x => Assert.True(x >= 4, $"{x} bounces"));
        }

        [Fact]
        public void ABallMovedOutOfTheFieldIsDropped()
        {
            var enemies = Play().Enemies;
            var ball = enemies[0];
            Engine.Run(0.2f);

            ball.transform.position = new Vector3(7, 0, 0);
            Engine.Run(0.1f);

            Assert.Single(enemies);
            Assert.DoesNotContain(ball, enemies);
            // Unity's overloaded == reports a destroyed object as null, so this shows the ball was
            // destroyed and not only removed from the list.
            Assert.True(ball == null);
        }
    }
}
