/*
 * Checks the camera and scene effects one component at a time, in bare scenes built by hand. The
 * components are the zoom blur and the component that drives it at scene start, the splash
 * animation, the view-angle fades, rotation, renderer toggling, the gaze-driven logo push, the
 * link gizmos between views and the transform dump. Most tests add a camera tagged MainCamera and
 * run one or more engine frames. They then read back material properties, recorded blits,
 * rigidbody forces or gizmo lines. The Near helpers compare vectors and float arrays within 0.001,
 * since the values come from trigonometry and frame time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using VRStandardAssets.Utils;
using Xunit;

public class EffectsTests : EngineTest
{
	static GameObject Cam()
	{
		// Tagged MainCamera so that Camera.main returns it.
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		return cam;
	}

	static void Near(Vector4 v, params float[] expected)
	{
		Near(new[] { v.x, v.y, v.z, v.w }, expected);
	}

	static void Near(float[] actual, params float[] expected)
	{
		// Element-wise comparison with a 0.001 tolerance; both arrays must also have the same
		// length.
		Assert.Equal(expected, actual, (a, b) => System.Math.Abs(a - b) < 1e-3f);
	}

	[Fact]
	public void ZoomBlurBlitsStraightAtZeroElseBlursThroughAHalfSizeTemporary()
	{
		ZoomBlur zoom = Cam().AddComponent<ZoomBlur>();
		Host.Frame();
		// At the blur's starting intensity of zero it does one plain copy: one blit, no material,
		// straight to the full-size screen target.
		Assert.Single(Graphics.blits);
		Assert.Null(Graphics.blits[0].mat);
		Assert.Equal(Screen.width, Graphics.blits[0].dest.width);
		Assert.True(Logged("consider disabling this script"));
		// 10 ahead, at 3/4 of the height (tan 30° = 0.57735): near plane 0.3 / 10
		zoom.zoomWorldPoint = new Vector3(0f, 2.88675f, 10f);
		zoom.intensity = 1f;
		Host.Frame();
		Material m = zoom.material;
		Assert.Equal(1.25f, m.GetFloat("_amp"), 4);
		Assert.Equal(1f, m.GetFloat("_white"));
		Near(m.GetVector("multiplyAdd"), 0.03f, 0.03f, 0.485f, 0.735f);
		Near(m.GetVector("multiplyAdd2"), 0.03f, 0.03f, 0.485f, 0.735f);
		// At 0.5 the effect renders through its material into a temporary, then copies that
		// temporary to the screen with no material.
		zoom.intensity = 0.5f;
		Host.Frame();
		Assert.Equal(0.1667f, m.GetFloat("_amp"), 4);
		Assert.Equal(0.125f, m.GetFloat("_white"));
		Near(m.GetVector("multiplyAdd"), 0.7575f, 0.7575f, 0.12125f, 0.18375f);
		Near(m.GetVector("multiplyAdd2"), 0.8545f, 0.8545f, 0.07275f, 0.11025f);
		// Two entries after three frames show the list holds only this frame's blits: the blur
		// pass and the final copy.
		Assert.Equal(2, Graphics.blits.Count);
		RenderTexture temp = Graphics.blits[0].dest;
		// The temporary is half the screen in each dimension.
		Assert.Equal((Screen.width / 2, Screen.height / 2), (temp.width, temp.height));
		Assert.Same(m, Graphics.blits[0].mat);
		Assert.Same(temp, Graphics.blits[1].source);
		Assert.Null(Graphics.blits[1].mat);
	}

	[Fact]
	public void ZoomAtStartHoldsFullBlurThenFadesAndDisables()
	{
		GameObject cam = Cam();
		cam.transform.position = Vector3.up;
		ZoomBlur zoom = cam.AddComponent<ZoomBlur>();
		zoom.enabled = false;
		ZoomAtStart start = new GameObject("Zoom").AddComponent<ZoomAtStart>();
		// Both phases last 0.5 s: the full blur holds for the first half second and fades over the
		// next.
		start._preDuration = start._duration = 0.5f;
		start._zoomPointInCam = new Vector3(0f, 0f, 5f);
		Host.Frame();
		float t0 = Time.time;
		Assert.True(zoom.enabled);
		Assert.Equal(1f, zoom.intensity);
		// The zoom point is given in camera space: 5 ahead of a camera at (0, 1, 0) lands at (0,
		// 1, 5).
		Assert.Equal(new Vector3(0f, 1f, 5f), zoom.zoomWorldPoint);
		Assert.True(Host.RunUntil(() => zoom.intensity < 1f));
		// The fade starts only after the 0.5 s hold; the upper bound leaves room for frame steps.
		Assert.InRange(Time.time - t0, 0.5f, 0.8f);
		Assert.True(Host.RunUntil(() => !zoom.enabled));
		// Hold plus fade is 1 s, after which intensity sits at exactly 0 and the blur is switched
		// off.
		Assert.InRange(Time.time - t0, 1f, 1.3f);
		Assert.Equal(0f, zoom.intensity);
	}

	[Fact]
	public void SplashAnimateSettlesEachChildThenStartsAgainAfterTwoDurations()
	{
		GameObject splash = new GameObject("Splash");
		Material a = Scenes.Child(splash.transform, "A", Vector3.zero).AddComponent<MeshRenderer>().material;
		Material b = Scenes.Child(splash.transform, "B", Vector3.zero).AddComponent<MeshRenderer>().material;
		splash.AddComponent<SplashAnimate>()._duration = 0.3f;
		Host.RunUntil(() => Time.time > 0.4f);
		// By 0.4 s, past one 0.3 s duration, B rests at its settled shader values; its phase is
		// 3π/8 while A's is π/8, so each child gets its own phase.
		Near(new[] { "_Pos", "_Length", "_Screw", "_Radius", "_Bend", "_Phase" }.Select(b.GetFloat).ToArray(), 0f, 2f, 0.4f, 4f, 3.7f, Mathf.PI * 3 / 8);
		Assert.Equal(Mathf.PI / 8, a.GetFloat("_Phase"), 4);
		// After two durations, about 0.6 s, A's _Pos drops below -15, marking the new start.
		Assert.True(Host.RunUntil(() => a.GetFloat("_Pos") < -15f));
		Assert.InRange(Time.time, 0.6f, 0.75f);
	}

	[Fact]
	public void LabelAndArrowFadeWithTheAngleFromTheView()
	{
		Cam();
		GameObject label = new GameObject("Label");
		TextMesh text = label.AddComponent<TextMesh>();
		MeshRenderer shown = label.AddComponent<MeshRenderer>();
		LabelFade fade = label.AddComponent<LabelFade>();
		// The label is fully shown within 10° of the view and hidden beyond 30°.
		fade._angleVisible = 10f;
		fade._angleInvisible = 30f;
		// The dot sits 20° to the right of straight ahead, halfway between the two limits, which
		// gives the label's alpha of 0.5.
		GameObject dot = Scenes.Child(label.transform, "Dot", Quaternion.Euler(0f, 20f, 0f) * new Vector3(0f, 0f, 5f));
		GameObject ahead = Scenes.Child(null, "Ahead", new Vector3(0f, 0f, 5f));
		GameObject side = Scenes.Child(null, "Side", new Vector3(5f, 0f, 0f));
		Material arrow = ahead.AddComponent<MeshRenderer>().material, off = side.AddComponent<MeshRenderer>().material;
		// The ahead arrow, straight in view, gets full tint and moves along its direction by the
		// fraction of the current second; the side arrow, at 90°, gets zero alpha.
		ahead.AddComponent<LookArrowActivator>()._direction = Vector3.right / 100f;
		side.AddComponent<LookArrowActivator>()._direction = Vector3.up;
		Host.Frame();
		Assert.Equal(0.5f, text.color.a, 4);
		Assert.True(shown.enabled);
		Assert.Equal(new Vector3(Time.time % 1f / 100f, 0f, 5f), ahead.transform.position);
		Assert.Equal(1f, arrow.GetColor("_Tint").a, 3);
		Assert.Equal(0f, off.GetColor("_Tint").a);
		// Moving the dot to 45° puts it past the 30° limit, so the label's renderer is turned off
		// while the arrow keeps moving.
		dot.transform.position = new Vector3(5f, 0f, 5f);
		Host.RunUntil(() => Time.time > 1f);
		Assert.False(shown.enabled);
		Assert.Equal(new Vector3(Time.time % 1f / 100f, 0f, 5f), ahead.transform.position);
	}

	[Fact]
	public void RotateTurnsEachFrameAndTogglerHidesItsTargetWhileEnabled()
	{
		Rotate rotate = new GameObject("Top").AddComponent<Rotate>();
		rotate.axis = Vector3.up;
		// Three frames of 30° each turn forward by 90° about the up axis, from +z to +x.
		rotate.speed = 30f;
		MeshRenderer target = new GameObject("Target").AddComponent<MeshRenderer>();
		GameObject switcher = new GameObject("Switch");
		// The object stays inactive until the target is assigned; enabling the toggler hides the
		// target and disabling it shows it again.
		switcher.SetActive(false);
		MeshRendererToggler toggler = switcher.AddComponent<MeshRendererToggler>();
		toggler._target = target.gameObject;
		switcher.SetActive(true);
		Assert.False(target.enabled);
		toggler.enabled = false;
		Assert.True(target.enabled);
		Host.Frame();
		Host.Frame();
		Host.Frame();
		Assert.Equal(Vector3.right, rotate.transform.forward);
	}

	[Fact]
	public void LogoActionPushesTheLogoWhileGazedAt()
	{
		GameObject cam = Cam();
		cam.AddComponent<VREyeRaycaster>();
		cam.transform.position = new Vector3(0.3f, 0f, 0f);
		GameObject logo = Scenes.Child(null, "Logo", new Vector3(0f, 0f, 5f));
		logo.AddComponent<SphereCollider>();
		logo.AddComponent<VRInteractiveItem>();
		Rigidbody body = logo.AddComponent<Rigidbody>();
		logo.AddComponent<LogoAction>();
		Host.Frame();
		// hit at (0.3, 0, 4.6), pushed along the gaze with strength 2
		Assert.Equal(new Vector3(0f, 0f, 2f), body.force);
		// Torque is the hit's offset from the centre crossed with the force: (0.3, 0, -0.4) × (0,
		// 0, 2) = (0, -0.6, 0).
		Assert.Equal(new Vector3(0f, -0.6f, 0f), body.torque);
		// Turned 90°, the gaze misses the logo, and the recorded force stays the first frame's.
		cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Host.Frame();
		Assert.Equal(new Vector3(0f, 0f, 2f), body.force);
	}

	[Fact]
	public void LinksFindTheirViewsAndDrawLinesToThemButView0()
	{
		Scenes.Child(null, "View0", Vector3.zero);
		GameObject view1 = Scenes.Child(null, "View1", Vector3.forward);
		Scenes.Child(null, "View2", Vector3.up);
		GameObject links = Scenes.Child(view1.transform, "Links", Vector3.zero);
		Scenes.Child(links.transform, "Link0", Vector3.zero);
		Link link = Scenes.Child(links.transform, "Link2", Vector3.zero).AddComponent<Link>();
		// Link reads its target from the view whose number matches its own: Link2 points at
		// View2's position.
		Assert.Equal(Vector3.up, link._targetPos);
		// Link0 has no Link component, and Link9 is inactive.
		Scenes.Child(links.transform, "Link9", Vector3.zero).SetActive(false);
		Scenes.Child(null, "View9", Vector3.right);
		links.AddComponent<DrawLinks>().SendMessage("OnDrawGizmosSelected");
		// Lines start at the parent view; the active link's line is yellow, the inactive one's
		// gray, and Link0 draws none.
		Assert.Equal(new[] { (Vector3.forward, Vector3.up, Color.yellow), (Vector3.forward, Vector3.right, Color.gray) }, Gizmos.lines);
		new GameObject("Link5").AddComponent<Link>();
		// A link with no matching view logs the message as spelled here.
		Assert.True(Logged("Coundnt find View5"));
	}

	[Fact]
	public void SaveTransformWritesTheLocalTransformUnderTemp()
	{
		GameObject arm = Scenes.Child(Scenes.Child(null, "Root", Vector3.one).transform, "Arm", new Vector3(1f, 0f, 0.5f));
		arm.transform.localRotation = Quaternion.Euler(10f, 20f, 30f);
		arm.transform.localScale = new Vector3(2f, 3f, 4f);
		TransformSaver.SaveTransform(arm);
		// The file name joins the parent and object names and the instance id, in Temp under the
		// working folder.
		string file = Path.Combine(Directory.GetCurrentDirectory(), "Temp", "Root_Arm." + arm.GetInstanceID() + ".SaveTransform.txt");
		string[] lines = File.ReadAllLines(file);
		File.Delete(file);
		Assert.Equal("Saved Transform", lines[0]);
		// After the header come position, Euler angles and scale, one number per line, all local.
		Near(lines.Skip(1).Select(float.Parse).ToArray(), 1f, 0f, 0.5f, 10f, 20f, 30f, 2f, 3f, 4f);
	}
}
