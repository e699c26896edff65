using UnityEngine;

namespace Host
{
	/// <summary>The match's HUD pieces, placed on their own with `add`.</summary>
	public static partial class Placed
	{
		/// <summary>The gauge's usual and full colours, one colour pair for the full effect and its two particle systems.</summary>
		public static void SuperGauge(SuperGauge gauge)
		{
			Globals.SetField(gauge, "gaugeColor", new[] { Color.white, new Color(1f, 0.9f, 0f, 1f) });
			Globals.SetField(gauge, "maxEffectMainColor", new[] { new Color(1f, 0.9f, 0f, 1f) });
			Globals.SetField(gauge, "maxEffectSubColor", new[] { Color.white });
			Globals.SetField(gauge, "maxGaugeEffect", new ParticleSystem[2]);
		}

		/// <summary>A help per team: its text and its arrow.</summary>
		public static void JumpBallHelpManager(JumpBallHelpManager help)
		{
			Transform[] anchors = Children<Transform>(help, "helpAnchor", new Vector3(0f, -300f, 0f), new Vector3(0f, 300f, 0f));
			tk2dSpriteController[] texts = new tk2dSpriteController[2];
			tk2dSpriteController[] arrows = new tk2dSpriteController[2];
			for (int i = 0; i < 2; i++)
			{
				texts[i] = Globals.Child<tk2dSpriteController>(anchors[i], "helpText");
				texts[i].TextureName = "help_jump_ball";
				arrows[i] = Globals.Child<tk2dSpriteController>(anchors[i], "helpArrow", new Vector3(0f, 60f, 0f));
				arrows[i].TextureName = "help_arrow";
			}
			Globals.SetField(help, "helpAnchor", System.Array.ConvertAll(anchors, a => a.gameObject));
			Globals.SetField(help, "helpText", texts);
			Globals.SetField(help, "helpArrow", arrows);
		}

		/// <summary>The bar is inside the object that shows and hides.</summary>
		public static void TimeLimitGauge(TimeLimitGauge limit)
		{
			Transform obj = Globals.Child<Transform>(limit, "obj");
			Globals.SetField(limit, "obj", obj.gameObject);
			Globals.SetField(limit, "gauge", Globals.Child<tk2dSlicedController>(obj, "gauge"));
		}

		/// <summary>The picture rises from 100 below its place.</summary>
		public static void NiceCatchUI(NiceCatchUI nice)
		{
			nice.gameObject.AddComponent<MeshRenderer>().material = new Material { name = "nice_catch" };
			Globals.SetField(nice, "startLocalY", -100f);
		}
	}
}
