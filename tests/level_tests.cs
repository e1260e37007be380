/*
 * Drives level components through small scenes. Each test hands Level a builder that adds named,
 * tagged objects and components and stores them in captured locals. It then steps time with
 * Host.Frame, Host.Run or Frames and delivers engine or controller messages by name with Send,
 * before asserting on the resulting state. The static helpers build the setups several tests
 * share: a ball with its orbit camera, plain rigid bodies, named materials, a switch wired to one
 * target, and a generator with its spawn point. Input, GamePad and environment variables are
 * static, so tests set them directly, and Close gives paired float comparisons a tolerance.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.PostProcessing;
using XInputDotNetPure;
using Xunit;

// Level objects in small scenes built as a level holds them; the messages are the ones the level's
// controller and the engine would send.
public class level_tests : world
{
	/// <summary>
	/// The extra builder runs inside the same Level call, so objects it adds belong to this level.
	/// ball and cam are filled in by the builder and are only read after Level has run it.
	/// </summary>
	static (GameObject ball, orbit_camera cam) BallLevel(Action more = null)
	{
		GameObject ball = null;
		orbit_camera cam = null;
		Level(() =>
		{
			Add<joystic_manager>("pad");
			ball = Add("ball", null, "Player");
			ball.AddComponent<Rigidbody>();
			ball.AddComponent<MeshRenderer>();
			ball.AddComponent<Collider>();
			ball.AddComponent<ball_control>();
			// The child must be named roll_audio, because the speed test finds it by that name.
			Add<AudioSource>("roll_audio", ball).clip = Clip("roll");
			var pivot = Add("orbit");
			// The child must be named camera, because the camera test reads the zoom from its
			// local z.
			Add("camera", pivot);
			cam = pivot.AddComponent<orbit_camera>();
			more?.Invoke();
		});
		return (ball, cam);
	}

	/// <summary>
	/// Returns the collider rather than the object, because trigger messages take a Collider
	/// argument. A tag such as metal lets a test tell bodies apart.
	/// </summary>
	static Collider Body(string tag = "Untagged")
	{
		var g = Add("body", null, tag);
		g.AddComponent<Rigidbody>();
		return g.AddComponent<BoxCollider>();
	}

	/// <summary>
	/// The shader is null, because the switch tests only compare material names.
	/// </summary>
	static Material Mat(string name) => new Material(null) { name = name };

	/// <summary>
	/// Materials and sounds carry distinct names (on, off, on_light, off_light), so asserts can
	/// tell which one the switch applied. The single SwitchObject has id door, and target may be
	/// null, in which case a test resolves it by id.
	/// </summary>
	static button Switch(bool triggered, bool on_start, GameObject target)
	{
		var s = Add("switch");
		s.AddComponent<MeshRenderer>();
		s.AddComponent<AudioSource>();
		s.AddComponent<BoxCollider>().isTrigger = true;
		Add<MeshRenderer>("trigger_light", s);
		var b = s.AddComponent<button>();
		b.triggered = triggered;
		b.is_on_on_start = on_start;
		(b.on_material, b.off_material, b.on_light_material, b.off_light_material) = (Mat("on"), Mat("off"), Mat("on_light"), Mat("off_light"));
		(b.on_sound, b.off_sound) = (Clip("on"), Clip("off"));
		b.objs.Add(new SwitchObject { obj = target, id = "door" });
		return b;
	}

	/// <summary>
	/// LANG is saved here and put back at the end, because the stub's systemLanguage reads it on
	/// every call.
	/// </summary>
	[Fact]
	public void J13_the_language_follows_the_system_unless_chosen()
	{
		var lang = Environment.GetEnvironmentVariable("LANG");
		localizator Make(bool auto, string type)
		{
			localizator l = null;
			Level(() => { l = Add<localizator>("localizator"); (l.rus, l.en, l.auto, l.lang_tupe) = (new[] { "Играть" }, new[] { "Play" }, auto, type); });
			return l;
		}
		// With auto set, the system language wins: ru_RU.UTF-8 starts with ru, so Russian is
		// chosen over the en type.
		Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
		Assert.Equal("Играть", Make(true, "en").lang[0]);
		// de_DE gives Unknown, and the assert shows that auto then falls back to English even
		// though the type is rus. Without auto, the chosen type rus is used.
		Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
		Assert.Equal("Play", Make(true, "rus").lang[0]);
		Assert.Equal("Играть", Make(false, "rus").lang[0]);
		Environment.SetEnvironmentVariable("LANG", lang);
	}

	[Fact]
	public void J14_the_pads_state_reaches_joystic_manager()
	{
		joystic_manager jm = null;
		Level(() => jm = Add<joystic_manager>("pad"));
		// No state has been set for pad One yet, so GetState returns a default struct with
		// IsConnected false.
		Host.Frame();
		Assert.False(jm.game_pad_conected);
		GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true, DPad = new GamePadDPad { Up = ButtonState.Pressed } });
		Host.Frame();
		Assert.True(jm.game_pad_conected);
		Assert.Equal(ButtonState.Pressed, jm.state.DPad.Up);
	}

	[Fact]
	public void J15_arrow_keys_push_the_ball_along_the_cameras_view_on_the_ground()
	{
		var (ball, cam) = BallLevel();
		cam.angle = new Vector3(30, 90, 0);
		Host.Frame();
		// Press adds the key to both the held and down sets, and it stays held over both frames
		// until Release.
		Input.Press(KeyCode.UpArrow);
		Frames(2);
		Input.Release(KeyCode.UpArrow);
		var v = ball.GetComponent<Rigidbody>().velocity;
		// With yaw 90, up pushes along negative x, and the 30 degree pitch adds no vertical push.
		Assert.True(v.x < 0);
		Assert.Equal(0, v.y, 4);
		Assert.Equal(0, v.z, 4);
	}

	[Fact]
	public void J15_the_d_pad_pushes_the_ball_too()
	{
		var (ball, _) = BallLevel();
		// With the default camera, d-pad Left ends up pushing toward positive x.
		GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true, DPad = new GamePadDPad { Left = ButtonState.Pressed } });
		Frames(3);
		Assert.True(ball.GetComponent<Rigidbody>().velocity.x > 0);
	}

	[Fact]
	public void J15_touching_caps_the_speed_and_tunes_the_roll_sound_and_leaving_stops_it()
	{
		var (ball, _) = BallLevel();
		var body = ball.GetComponent<Rigidbody>();
		var aud = ball.transform.Find("roll_audio").GetComponent<AudioSource>();
		// A speed of 20 survives a free frame, so the cap to 10 only applies after a contact
		// message.
		body.velocity = new Vector3(20, 0, 0);
		Host.Frame();
		Assert.Equal(20, body.velocity.magnitude, 3);
		Send(body, "OnCollisionStay", new Collision());
		Host.Frame();
		Assert.Equal(10, body.velocity.magnitude, 3);
		Assert.True(aud.isPlaying);
		// While touching at the capped speed, the roll sound plays at pitch 1 and volume 0.4.
		Assert.Equal((1f, 0.4f), (aud.pitch, aud.volume));
		// Leaving stops the sound straight away, with no frame in between.
		Send(body, "OnCollisionExit", new Collision());
		Assert.False(aud.isPlaying);
	}

	[Fact]
	public void J16_the_ball_returns_to_its_start_and_checkpoint_and_pause_keeps_its_speed()
	{
		var (ball, _) = BallLevel();
		var body = ball.GetComponent<Rigidbody>();
		body.position = new Vector3(1, 2, 3);
		// Start is saved at (1,2,3) and the checkpoint is set to x 5.
		Send(body, "SaveStartPos");
		Send(body, "SetNewCheckPointPos", new Vector3(5, 0, 0));
		body.position = new Vector3(9, 9, 9);
		Send(body, "GoToChecPoint");
		Assert.Equal(5, body.position.x);
		body.velocity = new Vector3(3, 0, 0);
		// Pausing makes the body kinematic, and unpausing restores the stored velocity of 3.
		Send(body, "Pause", true);
		Assert.True(body.isKinematic);
		Send(body, "Pause", false);
		Assert.Equal(3, body.velocity.x);
		Assert.False(body.isKinematic);
		// Returning to start puts x back to 1 with zero speed. The final GoToChecPoint also lands
		// at x 1, so the reset moved the checkpoint back to the start.
		Send(body, "GoToStartPos");
		Assert.Equal((1f, 0f), (body.position.x, body.velocity.magnitude));
		body.position = new Vector3(9, 9, 9);
		Send(body, "GoToChecPoint");
		Assert.Equal(1, body.position.x);
	}

	[Fact]
	public void J17_a_checkpoint_becomes_the_balls_respawn_point()
	{
		check_point_trigger first = null, second = null;
		check_point_trigger Checkpoint(float x)
		{
			var c = Add("check_point");
			c.transform.position = new Vector3(x, 0, 0);
			c.AddComponent<AudioSource>().clip = Clip("ding");
			// The hologram sits 1 above its checkpoint, which is the y the ball respawns at below.
			Add("hologram", c).transform.localPosition = new Vector3(0, 1, 0);
			return c.AddComponent<check_point_trigger>();
		}
		var (ball, _) = BallLevel(() => { first = Checkpoint(5); second = Checkpoint(8); });
		// The farther checkpoint is entered first, so the asserts show that the latest touch wins,
		// not the larger x.
		Send(second, "OnTriggerEnter", ball.GetComponent<Collider>());
		Send(first, "OnTriggerEnter", ball.GetComponent<Collider>());
		Assert.True(first.transform.Find("hologram").gameObject.activeSelf);
		Assert.False(second.transform.Find("hologram").gameObject.activeSelf);
		Assert.True(first.GetComponent<AudioSource>().isPlaying);
		ball.transform.position = new Vector3(20, 0, 0);
		Send(ball.transform, "GoToChecPoint");
		// Expected (5,1): the first checkpoint's x, raised to its hologram's height.
		Assert.Equal((5f, 1f), (ball.transform.position.x, ball.transform.position.y));
	}

	static (receiver door, button sw, Collider a, Collider b) SwitchLevel(bool triggered)
	{
		receiver door = null;
		button sw = null;
		Collider a = null, b = null;
		// The switch starts off (on_start false), and a and b are separate bodies to enter and
		// leave it.
		Level(() => { door = Add<receiver>("door"); sw = Switch(triggered, false, door.gameObject); a = Body(); b = Body(); });
		return (door, sw, a, b);
	}

	[Fact]
	public void J18_a_toggle_switch_flips_on_each_new_body()
	{
		var (door, sw, a, b) = SwitchLevel(false);
		// Trace of door.got: a enters gives On; b enters gives Off; b leaves, which sends nothing;
		// b enters again gives On; a enters while still inside, which sends nothing.
		Send(sw, "OnTriggerEnter", a);
		Assert.True(sw.is_on);
		Assert.Equal("on", sw.GetComponent<MeshRenderer>().material.name);
		Assert.Equal("on", sw.GetComponent<AudioSource>().clip.name);
		Send(sw, "OnTriggerEnter", b);
		Send(sw, "OnTriggerExit", b);
		Send(sw, "OnTriggerEnter", b);
		Send(sw, "OnTriggerEnter", a);
		Assert.Equal(new[] { "On", "Off", "On" }, door.got);
	}

	[Fact]
	public void J18_a_triggered_switch_holds_while_occupied_and_drops_destroyed_bodies()
	{
		var (door, sw, a, b) = SwitchLevel(true);
		// Both entries send On, and a leaving keeps it on because b is still inside.
		Send(sw, "OnTriggerEnter", a);
		Send(sw, "OnTriggerEnter", b);
		Send(sw, "OnTriggerExit", a);
		Assert.True(sw.is_on);
		Assert.Equal("on_light", sw.transform.Find("trigger_light").GetComponent<MeshRenderer>().material.name);
		// No OnTriggerExit is sent for b, so the switch has to drop the destroyed body by itself
		// during the frames that follow.
		UnityEngine.Object.Destroy(b.gameObject);
		Frames(2);
		Assert.False(sw.is_on);
		Assert.Equal(new[] { "On", "On", "Off" }, door.got);
	}

	[Fact]
	public void J18_a_switch_finds_its_objects_by_id_starts_resets_and_shows_its_marker()
	{
		receiver door = null;
		button sw = null;
		GameObject marker = null;
		// The switch gets a null target and starts on (on_start true). Its object is found through
		// the obj_id door on the receiver.
		Level(() => { door = Add<receiver>("door"); door.gameObject.AddComponent<obj_id>().id = "door"; sw = Switch(false, true, null); marker = Add("marker"); });
		sw.GetObjsByIds();
		// Marking the object on makes StartSwitch send On to the door.
		sw.objs[0].is_on = true;
		sw.StartSwitch();
		Assert.Equal(new[] { "On" }, door.got);
		Assert.True(sw.is_on && sw.GetComponent<Collider>().enabled);
		// Reset turns the switch off, disables its collider and shows the off material.
		Send(sw, "GoToStartPos");
		Assert.False(sw.is_on || sw.GetComponent<Collider>().enabled);
		Assert.Equal("off", sw.GetComponent<MeshRenderer>().material.name);
		// After GetMyButton the marker is hidden while the switch is off screen and shown when it
		// is visible again.
		sw.GetMyButton(marker);
		Send(sw, "OnBecameInvisible");
		Assert.False(marker.activeSelf);
		Send(sw, "OnBecameVisible");
		Assert.True(marker.activeSelf);
	}

	[Fact]
	public void J19_a_magnet_pulls_metal_inside_it_while_on()
	{
		magnet m = null;
		Collider metal = null, wood = null;
		Level(() => { m = Add<magnet>("magnet"); metal = Body("metal"); wood = Body(); });
		// Both bodies start at x 3, away from the magnet at the origin, and only the one tagged
		// metal should be pulled.
		metal.transform.position = wood.transform.position = new Vector3(3, 0, 0);
		Send(m, "OnTriggerEnter", metal);
		Send(m, "OnTriggerEnter", wood);
		// Before On, entering bodies gain no speed.
		Host.Frame();
		Assert.Equal(0, metal.GetComponent<Rigidbody>().velocity.x);
		Send(m, "On");
		Host.Frame();
		Assert.True(metal.GetComponent<Rigidbody>().velocity.x < 0);
		Assert.Equal(0, wood.GetComponent<Rigidbody>().velocity.x);
		// The velocity is reset, then one second of pull is run at the given frame rate.
		float PullForOneSecond(int fps)
		{
			metal.GetComponent<Rigidbody>().velocity = Vector3.zero;
			for (int i = 0; i < fps; i++) Host.Frame(1f / fps);
			return metal.GetComponent<Rigidbody>().velocity.x;
		}
		// 30 frames of 1/30 s and 120 frames of 1/120 s must each give about -force to whole
		// units, so the pull scales with frame time.
		Assert.Equal(-m.force, PullForOneSecond(30), 0);
		Assert.Equal(-m.force, PullForOneSecond(120), 0);
	}

	[Fact]
	public void J20_a_moving_platform_turns_at_each_end_holds_pauses_and_resets()
	{
		loader l = null;
		Rigidbody floor = null;
		Level(() =>
		{
			l = Add<loader>("loader");
			floor = Add<Rigidbody>("floor", l.gameObject);
			floor.gameObject.AddComponent<AudioSource>().clip = Clip("hum", 100);
			(l.axis, l.min, l.max, l.speed, l.stay_time) = (new Vector3(1, 0, 0), -1, 1, 1, 0.5f);
		});
		var aud = floor.GetComponent<AudioSource>();
		Send(l, "SaveStartPos");
		Send(l, "Pause", false);
		Assert.True(aud.isPlaying);
		// Starting at 0 and heading to -1, it arrives at t=1 and is still holding at 1.2.
		Host.Run(1.2f);
		Assert.Equal(-1, floor.position.x, 1);
		// At 1.8 s the hold ended at 1.5, so it has moved back 0.3 to -0.7.
		Host.Run(0.6f);
		Assert.Equal(-0.7f, floor.position.x, 1);
		Send(l, "Pause", true);
		// A paused second leaves it at -0.7 with the hum stopped.
		Host.Run(1);
		Assert.Equal(-0.7f, floor.position.x, 1);
		Assert.False(aud.isPlaying);
		Send(l, "Pause", false);
		// From -0.7, reaching 1 takes 1.7 s, and it holds there until the 2 s are up.
		Host.Run(2);
		Assert.Equal(1, floor.position.x, 1);
		// Reset puts the floor back at its start of 0 and leaves the hum off.
		Send(l, "GoToStartPos");
		Assert.Equal(0, floor.position.x);
		Assert.False(aud.isPlaying);
	}

	static (obj_generator gen, GameObject root) Generator()
	{
		obj_generator gen = null;
		GameObject root = null;
		Level(() =>
		{
			// Spawned copies end up under the object tagged root, which is how the tests count
			// them.
			root = Add("root", null, "root");
			var crate = Add("crate");
			// The crate is marked as a prefab and carries a receiver, so the test can read the
			// messages a spawned copy gets.
			crate.prefab = true;
			crate.AddComponent<receiver>();
			var g = Add("generator");
			g.AddComponent<AudioSource>().clip = Clip("whoosh");
			Add<ParticleSystem>("parts", g).gameObject.AddComponent<patricle_call>().parent = true;
			// The spawn point sits 2 above the generator, the height the spawned copy is expected
			// at.
			Add("point", g).transform.localPosition = new Vector3(0, 2, 0);
			gen = g.AddComponent<obj_generator>();
			gen.obj = crate;
		});
		return (gen, root);
	}

	[Fact]
	public void J21_a_generator_spawns_its_object_when_the_particles_stop_and_reset_removes_it()
	{
		var (gen, root) = Generator();
		Send(gen, "SaveStartPos");
		gen.On();
		Assert.True(gen.GetComponent<AudioSource>().isPlaying && gen.GetComponentInChildren<ParticleSystem>().isPlaying);
		Host.Run(1.1f);
		var spawned = root.transform.Cast<Transform>().Single();
		Assert.Equal(2, spawned.position.y, 3);
		// The copy gets SaveStartPos and then Pause False, in that order.
		Assert.Equal(new[] { "SaveStartPos", "Pause False" }, spawned.GetComponent<receiver>().got);
		Send(gen, "GoToStartPos");
		Host.Frame();
		// A reset followed by a frame empties root.
		Assert.Empty(root.transform);
		gen.On();
		// Reset right after On, then a fresh save and On, must leave exactly one copy, so the
		// reset cancels the pending spawn.
		Send(gen, "GoToStartPos");
		Send(gen, "SaveStartPos");
		gen.On();
		Host.Run(1.1f);
		Assert.Single(root.transform);
	}

	[Fact]
	public void J21_a_generator_spawns_nothing_outside_play()
	{
		var (gen, root) = Generator();
		// The only difference from the test above is that no SaveStartPos is sent first.
		gen.On();
		Host.Run(1.1f);
		Assert.Empty(root.transform);
	}

	[Fact]
	public void J22_a_physics_object_restores_its_pose_and_keeps_its_speed_through_pause()
	{
		phy_obj p = null;
		Level(() => { p = Add<Rigidbody>("crate").gameObject.AddComponent<phy_obj>(); p.use_physics = true; });
		var body = p.GetComponent<Rigidbody>();
		p.transform.position = new Vector3(1, 2, 3);
		// Yaw 90 turns forward to point along x, which is the 1 checked after reset.
		p.transform.eulerAngles = new Vector3(0, 90, 0);
		Send(p, "SaveStartPos");
		p.transform.position = new Vector3(5, 5, 5);
		p.transform.eulerAngles = new Vector3(0, 0, 0);
		(body.velocity, body.angularVelocity) = (new Vector3(0, -4, 0), new Vector3(1, 0, 0));
		Send(p, "Pause", true);
		Assert.True(body.isKinematic);
		Send(p, "Pause", false);
		// Pausing keeps both the linear and angular speed and hands them back on unpause.
		Assert.Equal((-4f, 1f), (body.velocity.y, body.angularVelocity.x));
		Send(p, "GoToStartPos");
		Assert.Equal((1f, 1f), (p.transform.position.x, p.transform.forward.x), new Close());
		// Reset restores pose and zeroes both speeds.
		Assert.Equal(0, body.velocity.magnitude + body.angularVelocity.magnitude);
	}

	[Fact]
	public void J23_a_touched_cat_hides_and_sets_its_achievement_until_reset()
	{
		cat c = null;
		Collider ball = null;
		Level(() =>
		{
			Add<steam_atchvments>("steam");
			ball = Add<Collider>("ball", null, "Player");
			c = Add<Animation>("cat").gameObject.AddComponent<cat>();
			c.gameObject.AddComponent<MeshRenderer>();
			c.gameObject.AddComponent<BoxCollider>();
			c.gameObject.AddComponent<Collider>();
			c.gameObject.AddComponent<obj_id>().id = "cat_1";
		});
		var shown = c.GetComponent<MeshRenderer>();
		// A touch before SaveStartPos leaves the cat shown.
		Send(c, "OnTriggerEnter", ball);
		Assert.True(shown.enabled);
		Send(c, "SaveStartPos");
		// After SaveStartPos the first collider found is disabled and the second is enabled.
		Assert.Equal(new[] { false, true }, c.GetComponents<Collider>().Select(x => x.enabled));
		Send(c, "OnTriggerEnter", ball);
		Assert.False(shown.enabled || c.GetComponent<Animation>().enabled);
		// The achievement name is the cat's obj_id, cat_1.
		SteamUserStats.GetAchievement("cat_1", out bool achieved);
		Assert.True(achieved);
		Send(c, "GoToStartPos");
		Assert.True(shown.enabled && c.GetComponents<Collider>().All(x => x.enabled));
	}

	static ball_voice Voice()
	{
		ball_voice v = null;
		Level(() =>
		{
			v = Add<AudioSource>("ball").gameObject.AddComponent<ball_voice>();
			(v.hit_sounds, v.happy_sounds, v.netral_sounds) = (new[] { Clip("hit") }, new[] { Clip("happy") }, new[] { Clip("hm") });
			// Equal min and max time fix the wait between lines at 2.
			v.min_time = v.max_time = 2;
		});
		return v;
	}

	[Fact]
	public void J24_the_ball_talks_once_unpaused_and_on_jumps_and_hits()
	{
		var v = Voice();
		var aud = v.GetComponent<AudioSource>();
		// The ball only talks once unpaused; the first frame gives the neutral line hm.
		Send(v, "Pause", false);
		Host.Frame();
		Assert.Equal("hm", aud.lastOneShot.name);
		// The 1.1 s runs come between the lines the test checks.
		Host.Run(1.1f);
		v.Jump();
		Assert.Equal("happy", aud.lastOneShot.name);
		Host.Run(1.1f);
		Send(v, "SayHit");
		Assert.Equal("hit", aud.lastOneShot.name);
	}

	[Fact]
	public void J24_a_paused_ball_says_nothing()
	{
		var v = Voice();
		Host.Frame();
		// No Pause false is sent, so the voice stays paused and plays nothing.
		v.Jump();
		Assert.Null(v.GetComponent<AudioSource>().lastOneShot);
	}

	[Fact]
	public void J25_the_camera_follows_the_ball_and_clamps_pitch_and_zoom()
	{
		var (ball, cam) = BallLevel();
		ball.transform.position = new Vector3(10, 0, 0);
		// After one second the camera has reached the ball's x of 10 to two places.
		Host.Run(1);
		Assert.Equal(10, cam.transform.position.x, 2);
		cam.StartGame(true);
		cam.speed_rot = 1;
		// A large Mouse Y and a scroll of -100 drive pitch and distance to their limits of 80 and
		// 20.
		Input.axes["Mouse Y"] = 100;
		Input.mouseScrollDelta = new Vector2(0, -100);
		Host.Frame();
		Assert.Equal((80f, 20f), (cam.angle.x, cam.transform.Find("camera").localPosition.z));
		Input.mouseScrollDelta = new Vector2(0, 100);
		Host.Frame();
		// Scrolling the other way clamps the distance at 3.
		Assert.Equal(3, cam.dist.z);
		GamePad.SetState(PlayerIndex.One, new GamePadState { IsConnected = true, Buttons = new GamePadButtons { B = ButtonState.Pressed } });
		Host.Frame();
		// Pad button B adds 0.05 in one frame, from 3 to 3.05.
		Assert.Equal(3.05f, cam.dist.z, 3);
	}

	[Fact]
	public void J25_an_unlocked_camera_pans_with_keys_and_looks_only_with_the_right_button_in_the_editor()
	{
		var (_, cam) = BallLevel();
		(cam.move_speed, cam.speed_rot) = (6, 1);
		// Passing false unlocks the camera from the ball.
		cam.StartGame(false);
		Input.Press(KeyCode.UpArrow);
		Input.axes["Mouse X"] = 5;
		Host.Frame();
		Input.Release(KeyCode.UpArrow);
		// Up moves target_point by -0.1 in z, which matches move_speed 6 over a sixtieth of a
		// second. Mouse X alone leaves yaw at 0.
		Assert.Equal((-0.1f, 0f), (cam.target_point.z, cam.angle.y), new Close());
		Input.Press(KeyCode.Mouse1);
		Input.axes["Mouse X"] = 5;
		Host.Frame();
		Input.Release(KeyCode.Mouse1);
		// With the right button held, Mouse X 5 times speed_rot 1 turns the yaw by 5.
		Assert.Equal(5, cam.angle.y);
		cam.SetNewTargetPoint(new Vector3(4, 0, 0));
		Assert.Equal(4, cam.target_point.x);
		// ResetCamera returns target_point to 0 after it was set to 4.
		cam.ResetCamera();
		Assert.Equal(0, cam.target_point.x);
	}

	[Fact]
	public void J26_a_new_id_is_ten_characters_and_unique_and_a_given_id_is_kept()
	{
		obj_id a = null, b = null;
		Level(() => { a = Add<obj_id>("a"); b = Add<obj_id>("b"); });
		// An empty id makes SetID generate one.
		a.SetID("");
		b.SetID("");
		Assert.Equal(10, a.id.Length);
		Assert.NotEqual(a.id, b.id);
		b.SetID("door");
		Assert.Equal("door", b.id);
	}

	[Fact]
	public void J27_palette_buttons_tell_the_gui_what_was_chosen()
	{
		receiver gui = null;
		obj_button item = null, category = null;
		Level(() =>
		{
			gui = Add<receiver>("gui", null, "GUI");
			item = Add<obj_button>("crate_button");
			category = Add<obj_button>("category_button");
			(category.category_button, category.category) = (true, 3);
		});
		// An item button sends ChoseObject with its object's name, and a category button sends
		// OpenCategory with its number, both to the object tagged GUI.
		item.Click();
		category.Click();
		Assert.Equal(new[] { "ChoseObject crate_button", "OpenCategory 3" }, gui.got);
	}

	[Fact]
	public void J28_the_material_factory_makes_one_material_per_shader_and_disposes_them()
	{
		var factory = new MaterialFactory();
		// Get throws until a shader with that name exists.
		Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Glow"));
		new Shader("Hidden/Post FX/Glow");
		var m = factory.Get("Hidden/Post FX/Glow");
		Assert.Same(m, factory.Get("Hidden/Post FX/Glow"));
		// The material name is built from the shader name, and DontSave marks it as not saved with
		// the scene.
		Assert.Equal(("PostFX - Glow", HideFlags.DontSave), (m.name, m.hideFlags));
		factory.Dispose();
		Host.Frame();
		// After Dispose and a frame, the material compares equal to null as a destroyed Unity
		// object, and the next Get makes a new one.
		Assert.True(m == null);
		Assert.NotSame(m, factory.Get("Hidden/Post FX/Glow"));
	}

	[Fact]
	public void J29_the_wheel_spins_with_up_and_down_and_writes_the_clamped_motion()
	{
		Renderer motion = null;
		Level(() =>
		{
			motion = Add<MeshRenderer>("motion");
			motion.material = new Material(null);
			var w = Add<Rigidbody>("wheel").gameObject.AddComponent<ExampleWheelController>();
			(w.acceleration, w.motionVectorRenderer) = (50, motion);
		});
		float Amount() => motion.material.GetFloat(Shader.PropertyToID("_MotionAmount"));
		Input.Press(KeyCode.UpArrow);
		Host.Run(1);
		Input.Release(KeyCode.UpArrow);
		// One second of up leaves _MotionAmount at 0.25.
		Assert.Equal(0.25f, Amount());
		Input.Press(KeyCode.DownArrow);
		Host.Run(0.6f);
		Input.Release(KeyCode.DownArrow);
		// Then 0.6 s of down brings it to about 0.2, to one place.
		Assert.Equal(0.2f, Amount(), 1);
	}
}

// Floats equal to two places.
class Close : System.Collections.Generic.IEqualityComparer<(float, float)>
{
	/// <summary>
	/// The tolerance applies to the sum of both errors: (1.006, 1.006) against (1, 1) differs by
	/// 0.012 and fails.
	/// </summary>
	public bool Equals((float, float) a, (float, float) b) => MathF.Abs(a.Item1 - b.Item1) + MathF.Abs(a.Item2 - b.Item2) < 0.01f;
	/// <summary>
	/// A constant hash sends every comparison to Equals.
	/// </summary>
	public int GetHashCode((float, float) a) => 0;
}
