/*
 * Each test checks HUD text and small effect components. It starts a host player through the
 * static World helpers, advances frames or seconds, and then asserts on named UI elements,
 * colours, played clips and whether objects were destroyed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>The HUD and the effect parts.</summary>
public class HudTests
{
    /// <summary>
    /// With the host and one other player, the HUD should read 0 ms latency, 2 alive and 0 kills.
    /// </summary>
    [Fact]
    public void Hud()
    {
        PlayerController p = Host();
        Other(new Vector3(5, 0, 5));
        Frames();
        Assert.Equal("0 ms", Text("debugTxt"));
        Assert.Equal("2", Text("aliveTxt"));
        Assert.Equal("0 Kills", Text("killsTxt"));
        ControlCanvas cc = Object.FindObjectOfType<ControlCanvas>();
        cc.showMsg("hello");
        Frames(10);
        Assert.Equal("hello", Text("messageTxt"));
        Assert.True(cc.messageTxt.color.a > 0.99f);
        // The message is still fully opaque after 4 more seconds and has faded out 1.2 seconds
        // later, so its fade finishes inside that window.
        Seconds(4);
        Assert.True(cc.messageTxt.color.a > 0.99f);
        Seconds(1.2f);
        Assert.True(cc.messageTxt.color.a < 0.01f);
    }

    [Fact]
    public void DecalDestroyerRemovesItsObjectAfterLifeTime()
    {
        Host();
        GameObject decal = Object.Instantiate(Object.FindObjectOfType<PlayerController>().weapons[0].decal);
        // The decal must outlive 4.9 seconds and be gone by 5.1, which brackets its lifetime.
        Seconds(4.9f);
        Assert.True(decal != null);
        Seconds(0.2f);
        Assert.True(decal == null);
    }

    [Fact]
    public void EventTimerFiresOnceItsTimerPasses()
    {
        Host();
        GameObject blood = Object.Instantiate(Object.FindObjectOfType<PlayerController>().weapons[0].blood);
        // The blood prefab likewise goes between 0.9 and 1.1 seconds.
        Seconds(0.9f);
        Assert.True(blood != null);
        Seconds(0.2f);
        Assert.True(blood == null);

        EventTimer timer = new GameObject("timer").AddComponent<EventTimer>();
        GameObject target = new GameObject("target");
        LineRenderer line = timer.gameObject.AddComponent<LineRenderer>();
        // A non-zero second point lets the test see the listener's reset to zero.
        line.SetPosition(1, Vector3.one);
        int fired = 0;
        timer.timer = 0.5f;
        // The listener restarts the timer, so a 0.5 second timer fires once by 0.55 seconds and
        // again by 1.05. The second firing also destroys the target.
        timer._event.AddListener(() =>
        {
            fired++;
            timer.resetTimer();
            timer.resetLine(line);
            timer.destroyGameObject(target);
        });
        Seconds(0.45f);
        Assert.Equal(0, fired);
        Assert.Equal(Vector3.one, line.positions[1]);
        Seconds(0.1f);
        Assert.Equal(1, fired);
        Assert.Equal(Vector3.zero, line.positions[1]);
        Seconds(0.5f);
        Assert.Equal(2, fired);
        Assert.True(target == null);
    }

    [Fact]
    public void ImageBlinkerSwingsBetweenItsColours()
    {
        Host();
        imageBlinker blinker = new GameObject("blink", typeof(Image)).AddComponent<imageBlinker>();
        blinker.color2 = Color.red;
        // After π/4 seconds the image is red with green near 0, and after π/2 seconds green is
        // back near 1.
        Seconds(Mathf.PI / 4);
        Image image = blinker.GetComponent<Image>();
        Assert.Equal(1, image.color.r, 3);
        Assert.Equal(0, image.color.g, 1);
        Seconds(Mathf.PI / 4);
        Assert.Equal(1, image.color.g, 1);
    }

    [Fact]
    public void ParticleCollisionPutsOutAFire()
    {
        Host();
        ParticleSystem flames = Find<ParticleSystem>("flames");
        // Colliding the extinguisher's particles with the object named fire must stop the flames
        // system.
        Find<ParticleSystem>("extinguisher").Collide(GameObject.Find("fire"));
        Assert.False(flames.isPlaying);
    }

    [Fact]
    public void FootstepAndStateSound()
    {
        PlayerController p = Host();
        characterAudioManager steps = p.anim.GetComponent<characterAudioManager>();
        Input.axes["Vertical"] = 1;
        // Half a second of forward input plays a footstep clip but not the audio manager's clip.
        Seconds(0.5f);
        Assert.Contains(AudioSource.played, c => steps.footSteps.Contains(c));
        Assert.DoesNotContain(AudioSource.played, c => c == p.audioMgr.clip);
        // Entering WallClimb plays that clip at once, since no frame passes before the check.
        p.anim.CrossFadeInFixedTime("WallClimb", 0.1f);
        Assert.Contains(AudioSource.played, c => c == p.audioMgr.clip);
    }
}
