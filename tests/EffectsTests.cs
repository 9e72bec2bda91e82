using SIS;
using UnityEngine;
using ValvoVia;
using Xunit;

namespace Game.Tests
{
    public class EffectsTests
    {
        [Fact]
        public void TheMenuCubeFadesBetweenRandomColours()
        {
            Play play = new Play();
            Material material = GameObject.Find("Cube").GetComponent<CubeColorRotator>().material;
            Color first = material.color;
            play.Game.Wait(0.5f);
            Color second = material.color;
            Assert.NotEqual(first, second);
            play.Game.Wait(0.5f);
            Assert.NotEqual(second, material.color);
        }

        [Fact]
        public void ColorifySetsRandomColoursOrPulses()
        {
            Play play = new Play().ToWorld();
            Material skin = Play.Get<Colorify>().GetComponent<SkinnedMeshRenderer>().materials[0];
            Assert.NotEqual(Color.white, skin.GetColor("_NewColor"));

            GameObject pulsing = new GameObject("Pulsing");
            pulsing.SetActive(false);
            pulsing.AddComponent<SkinnedMeshRenderer>();
            pulsing.AddComponent<Colorify>().isPulsating = true;
            pulsing.SetActive(true);
            Material material = pulsing.GetComponent<SkinnedMeshRenderer>().materials[0];
            play.Game.Wait(0.3f);
            Color a = material.GetColor("_NewColor");
            play.Game.Wait(0.6f);
            Assert.NotEqual(a, material.GetColor("_NewColor"));
        }

        [Fact]
        public void HelpersGiveWhatTheirNamesPromise()
        {
            Assert.Equal("a b", UtilStrings.TrimSpace("  a b \n"));
            Assert.Equal("", UtilStrings.TrimSpace(null));
            Assert.Equal("&amp;lt; &apos;x&apos; &quot;", UtilStrings.ReplaceUnsafeChars("&lt; 'x' \""));
            MilitaryQuote quote = new MilitaryQuote("Know thyself", "Sun Tzu");
            Assert.Equal("\"Know thyself\"\n     -Sun Tzu", quote.GetEntireFormattedQuote());

            Play play = new Play().ToWorld();
            Host.Game.Player.GetComponent<CharacterController>().velocity = new Vector3(1, 0, 2);
            Assert.Equal(new Vector3(1, 0, 2), CharacterControllerVelocity.Instance.GetVelocity());

            GameObject flash = new GameObject("Flash");
            flash.AddComponent<MeshRenderer>().enabled = false;
            MuzzleFlash muzzle = flash.AddComponent<MuzzleFlash>();
            muzzle.ShowMuzzleFlash();
            Assert.True(flash.GetComponent<Renderer>().enabled);
            Assert.InRange(flash.transform.localScale.x, 3f, 5.2f);
            play.Game.Wait(0.2f);
            Assert.False(flash.GetComponent<Renderer>().enabled);

            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
            Debug.Output = lines.Add;
            try { new GameObject("Row").AddComponent<IAPItem>().productId = "AK47"; Object.FindObjectOfType<IAPItem>().SelectIAPItem(); }
            finally { Debug.Output = System.Console.WriteLine; }
            Assert.Contains("AK47", lines);
        }

        [Fact]
        public void SoundsPlayStopAndStaySilentWhenMuted()
        {
            Play play = new Play().ToWorld();
            GameObject target = Host.Game.Player;
            AudioManager.PlaySoundConnection("Victory");
            AudioManager.PlaySoundOnGameObject("helpMe", target);
            AudioManager.PlayCappedSound("enemyHit");
            AudioManager.PlayCappedSoundAtGameObjectLocation("headShot", target);
            AudioManager.PlaySoundAtGameObjectTransform("grenade", target.transform);
            AudioManager.PlaySoundAtGameObjectFollowTransform("engine", target.transform);
            AudioManager.PlaySoundAtLocation("explosionLarge", Vector3.zero);
            foreach (string sound in new[] { "Victory", "helpMe", "enemyHit", "headShot", "grenade", "engine", "explosionLarge" })
                Assert.Contains(sound, MasterAudio.Played);
            AudioManager.StopSoundOfTransform("grenade", target.transform);
            Assert.DoesNotContain(MasterAudio.Playing, v => v.soundName == "grenade");
            AudioManager.StopSoundOnGameObject(target);
            Assert.DoesNotContain(MasterAudio.Playing, v => v.transform == target.transform);

            AudioManager.Mute();
            int played = MasterAudio.Played.Count;
            AudioManager.PlaySoundConnection("Defeat");
            AudioManager.PlaySoundOnGameObject("helpMe", target);
            AudioManager.PlaySoundAtLocation("explosionLarge", Vector3.zero);
            Assert.Null(AudioManager.PlaySound("reload"));
            Assert.Equal(played, MasterAudio.Played.Count);
        }
    }
}
