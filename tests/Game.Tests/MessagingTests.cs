/*
 * Tests the global Messenger, which queues each message when it is constructed and delivers it to
 * the listeners of its type only when Update is called with elapsed time, honoring any delay.
 * Tests also cover ComponentMessenger, whose named messages reach the components of the same
 * GameObject at once, with no Update. The component tests build each object inactive, set its
 * components' fields, then activate it, so the components wake up with their settings in place,
 * following Unity's rule that an inactive object's new components do not run Awake until it is
 * activated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's message bus and the per-object component messenger.</summary>
    public class MessagingTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test, and
        /// listeners or queued messages from one test never reach another.
        /// </summary>
        public MessagingTests()
        {
            Engine.Reset();
            Messenger.CleanUp();
        }

        [Fact]
        public void APublishedMessageReachesTheListenersOfItsTypeOnlyUntilRemoved()
        {
            var seen = new List<string>();
            // The delegate receives the message untyped, so each listener casts it to the type it
            // registered for.
            Messenger.ReceiveMessageDelegate first = m => seen.Add("first " + ((MessageConfirmBoxConfirm)m).ID);
            Messenger.ReceiveMessageDelegate second = m => seen.Add("second " + ((MessageConfirmBoxConfirm)m).ID);
            Messenger.ReceiveMessageDelegate other = m => seen.Add("drag " + ((MessageDragStop)m).ID);
            Messenger.Listen(typeof(MessageConfirmBoxConfirm), first);
            Messenger.Listen(typeof(MessageConfirmBoxConfirm), second);
            Messenger.Listen(typeof(MessageDragStop), other);

            new MessageConfirmBoxConfirm("Quit");
            // Constructing the message published it, yet nothing has arrived, because delivery
            // waits for Update.
            Assert.Empty(seen);
            Messenger.Update(0.1f);
            // Both listeners of the type run, in the order they were registered, and the drag
            // listener is not called.
            Assert.Equal(new[] { "first Quit", "second Quit" }, seen);

            seen.Clear();
            // Removal takes the same delegate instance that was registered, which is why the
            // listeners are held in variables.
            Messenger.Remove(typeof(MessageConfirmBoxConfirm), first);
            new MessageConfirmBoxConfirm("Again");
            Messenger.Update(0.1f);
            Assert.Equal(new[] { "second Again" }, seen);
        }

        [Fact]
        public void ADelayedMessageWaitsForItsDelay()
        {
            int delivered = 0;
            Messenger.Listen(typeof(MessageDialogueInputDelay), m => delivered++);

            new MessageDialogueInputDelay(1);
            // The delay is 1, and 0.5 plus 0.4 is only 0.9, so nothing is delivered yet.
            Messenger.Update(0.5f);
            Messenger.Update(0.4f);
            Assert.Equal(0, delivered);
            Messenger.Update(0.2f);
            // The third update brings the total to 1.1 and delivers the message. The fourth adds
            // 0.1 and must not deliver it again, so delivered stays 1.
            Messenger.Update(0.1f);
            Assert.Equal(1, delivered);
        }

        [Fact]
        public void AListenerThatThrowsLosesNoOtherMessage()
        {
            var seen = new List<string>();
            // The throwing listener is registered first, so the next assertion shows that its
            // exception does not keep the later listener from running.
            Messenger.Listen(typeof(MessageConfirmBoxConfirm), m => throw new InvalidOperationException());
            Messenger.Listen(typeof(MessageConfirmBoxConfirm), m => seen.Add(((MessageConfirmBoxConfirm)m).ID));
            Messenger.Listen(typeof(MessageDialogueInputDelay), m => seen.Add("delayed"));

            new MessageConfirmBoxConfirm("Quit");
            new MessageDialogueInputDelay(1);
            // The undelayed message is delivered on the first update. The delayed one is delivered
            // on the second, when the total reaches 1.2. The third update shows that neither
            // repeats.
            Messenger.Update(0.6f);
            Messenger.Update(0.6f);
            Messenger.Update(0.6f);

            Assert.Equal(new[] { "Quit", "delayed" }, seen);
        }

        private static ComponentScore MakeScoring(string name, int points)
        {
            // The object is created with the messenger and attributes components, then made
            // inactive, so the score component added next does not wake before its fields are set.
            var go = new GameObject(name, typeof(ComponentMessenger), typeof(ComponentAttributes));
            go.SetActive(false);
            ComponentScore score = go.AddComponent<ComponentScore>();
            score.ScoreTrigger = ComponentMessages.DESTROY_SELF;
            score.ScorePoints = points;
            go.SetActive(true);
            return score;
        }

        [Fact]
        public void AComponentMessageReachesTheComponentsOfItsOwnObjectOnly()
        {
            ComponentScore hit = MakeScoring("hit", 50);
            MakeScoring("bystander", 7);
            var scores = new List<int>();
            Messenger.Listen(typeof(MessageGameScore), m => scores.Add(((MessageGameScore)m).ScorePoints));

            // Publishing twice on the hit object and none on the bystander checks both that a
            // message stays on its own object and that the score does not recur.
            hit.GetComponent<ComponentMessenger>().Publish(ComponentMessages.DESTROY_SELF);
            hit.GetComponent<ComponentMessenger>().Publish(ComponentMessages.DESTROY_SELF);
            // A zero-time update is enough to deliver the score messages, since they carry no
            // delay.
            Messenger.Update(0f);

            // Not recurring: the second trigger pays nothing.
            Assert.Equal(new[] { 50 }, scores);
        }
    

        [Fact]
        public void DamageDealtOnCollisionLowersTheTargetsHPUntilItReachesZero()
        {
            new GameObject("SceneInGame", typeof(GameObjectManager));
            var target = new GameObject("enemy", typeof(ComponentMessenger), typeof(ComponentAttributes));
            target.SetActive(false);
            ComponentHP hp = target.AddComponent<ComponentHP>();
            hp.HP = 50;
            hp.currentHP = 50;
            hp.messageOnHPZero = ComponentMessages.HP_ZERO;
            target.SetActive(true);
            int zero = 0;
            target.GetComponent<ComponentMessenger>().Listen(ComponentMessages.HP_ZERO, () => zero++);

            var attacker = new GameObject("bullet", typeof(ComponentMessenger), typeof(ComponentAttributes));
            attacker.SetActive(false);
            ComponentDealDamage deal = attacker.AddComponent<ComponentDealDamage>();
            deal.Damage = 30;
            deal.MessageToDealDamage = ComponentMessages.COLLISION_DETECTED;
            deal.MessageOnDealDamage = ComponentMessages.DAMAGE_RECEIVED;
            attacker.SetActive(true);
            var attributes = attacker.GetComponent<ComponentAttributes>();
            // ComponentDealDamage finds its target through the attacker's COLLIDED_WITH attribute,
            // so these must be set before the collision is published.
            attributes.AddAttribute(AttributeKeys.COLLIDED_WITH, target);
            attributes.AddAttribute(AttributeKeys.OBJECT_TYPE, GameObjectType.AGENT_PLAYER_FIRE);

            attacker.GetComponent<ComponentMessenger>().Publish(ComponentMessages.COLLISION_DETECTED);
            // The first hit takes 50 down to 20 at once, without an Update, and does not reach
            // zero.
            Assert.Equal(20f, target.GetComponent<ComponentAttributes>().GetAttribute<float>(AttributeKeys.HP).Value);
            Assert.Equal(0, zero);

            attacker.GetComponent<ComponentMessenger>().Publish(ComponentMessages.COLLISION_DETECTED);
            // The second hit would take 20 down to -10, but HP stops at 0 and the zero message
            // fires exactly once.
            Assert.Equal(0f, target.GetComponent<ComponentAttributes>().GetAttribute<float>(AttributeKeys.HP).Value);
            Assert.Equal(1, zero);
        }
    }
}
