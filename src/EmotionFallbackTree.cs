/*
 * Builds a tree of emotions rooted at neutral, where each node points to its parent, so a missing
 * sprite can fall back one step at a time to a broader emotion. The static constructor fills
 * NodeLookup through Node.Extend, which registers every node as it is created. Branch only runs a
 * lambda on a node, so one parent can get several children. Initialize is empty; calling it forces
 * the static constructor to run.
 */
using System;
using System.Collections.Generic;
using LoE.Shared;

// This is a filing cabinet of sorts, a lookup table of sprites to fallback to if the requested emotion doesn't exist
internal static class EmotionFallbackTree
{
	/// <summary>
	/// Maps each registered emotion to its node; this is the only way GetFallbackEmotion finds a
	/// node.
	/// </summary>
	private static readonly Dictionary<Emotions, Node> NodeLookup = new Dictionary<Emotions, Node>(128);

	static EmotionFallbackTree()
	{
        Node neutral = Node.GetNeutral();
        Node happy = neutral.Extend(Emotions.happy);
        Node afraid = neutral.Extend(Emotions.afraid);
        Node angry = neutral.Extend(Emotions.angry);
        Node sad = neutral.Extend(Emotions.sad);
        Node surprised = neutral.Extend(Emotions.surprised);

        neutral.Extend(Emotions.blank);
        neutral.Extend(Emotions.bored).Extend(Emotions.tired);
        neutral.Extend(Emotions.serious);

        happy.Extend(Emotions.excited).Extend(Emotions.hopeful);
        happy.Extend(Emotions.silly);
        // Proud gets two children: smug, which in turn has flirty and sarcastic, and confident.
        happy.Extend(Emotions.proud).Branch(p =>
        {
            p.Extend(Emotions.smug).Branch(s =>
            {
                s.Extend(Emotions.flirty);
                s.Extend(Emotions.sarcastic);
            });
            p.Extend(Emotions.confident);
        });
        happy.Extend(Emotions.relaxed).Extend(Emotions.lovestruck);
        // The chain gives covetous → greedy → mischievious → happy → neutral, one step per lookup.
        happy.Extend(Emotions.mischievious).Extend(Emotions.greedy).Extend(Emotions.covetous);

        afraid.Extend(Emotions.nervous);
        afraid.Extend(Emotions.concerned);

        angry.Extend(Emotions.disgusted);
        angry.Extend(Emotions.irritated);
        angry.Extend(Emotions.crazed);

        sad.Extend(Emotions.pouty);
        sad.Extend(Emotions.depressed).Extend(Emotions.sick);
        sad.Extend(Emotions.sorry);

        surprised.Extend(Emotions.confused).Branch(c =>
        {
            c.Extend(Emotions.drunk);
            c.Extend(Emotions.introspective);
            c.Extend(Emotions.derp);
        });
        surprised.Extend(Emotions.shocked).Branch(c =>
        {
            c.Extend(Emotions.incredulous);
            c.Extend(Emotions.paralyzed);
        });
	}

	public static void Initialize()
	{
	}

	public static Emotions GetFallbackEmotion(Emotions emotion)
	{
		// Neutral and none are the root, so there is nothing further to fall back to.
		if (emotion == Emotions.none || emotion == Emotions.neutral) return Emotions.none;

		Node node;
		// For example, covetous returns greedy, and an emotion that was never registered returns
		// none.
		return NodeLookup.TryGetValue(emotion, out node) && node.Fallback != null ? node.Fallback.Emotion : Emotions.none;
	}

	public static string LookupString(this Emotions emotion)
	{
		// None uses the neutral name; every other emotion uses its lowercased enum name, such as
		// "happy".
		if (emotion == Emotions.none) return "neutral";

		return emotion.ToString().ToLowerInvariant();
	}

	private sealed class Node
	{
		public readonly Node Fallback;
		public readonly Emotions Emotion;

        private Node()
        {
        }

        private Node(Node node, Emotions newEmotion)
        {
            this.Fallback = node;
            this.Emotion = newEmotion;
        }

		private static readonly Node NeutralNode = new Node();

		public static Node GetNeutral()
		{
			// The one shared neutral node has no Fallback, and it is registered under neutral each
			// time this is called.
			return NodeLookup[Emotions.neutral] = NeutralNode;
		}

		public Node Extend(Emotions newEmotion)
		{
			// Registers the new child under its emotion, replacing any earlier node for that
			// emotion, and returns it so calls can be chained.
			return NodeLookup[newEmotion] = new Node(this, newEmotion);
		}

		public void Branch(Action<Node> doBranch)
		{
			doBranch(this);
		}
	}
}
