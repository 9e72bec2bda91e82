/*
 * Checks effects that play out over game time: the menu cube's colour fade, Colorify's random and
 * pulsing skin colours, a muzzle flash that hides itself, the reload sound, and muting on quit. It
 * also checks a few string helpers. Waits advance the game clock, so coroutines and updates run
 * between reads.
 */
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
            // The colour must differ at each half-second read, so a fade that stalls or repeats a
            // colour fails.
            Assert.NotEqual(first, second);
            play.Game.Wait(0.5f);
            Assert.NotEqual(second, material.color);
        }

        [Fact]
        public void ColorifySetsRandomColoursOrPulses()
        {
            Play play = new Play().ToWorld();
            Material skin = Play.Get<Colorify>().GetComponent<SkinnedMeshRenderer>().materials[0];
            // A Colorify that does not pulse has already given the skin's _NewColor a random
            // colour; the check only rules out white.
            Assert.NotEqual(Color.white, skin.GetColor("_NewColor"));

            GameObject pulsing = new GameObject("Pulsing");
            // The object stays inactive until isPulsating is set, so Colorify is already
            // configured to pulse when the object goes live.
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
            // The ampersand is escaped even inside an existing entity, so &lt; becomes &amp;lt;,
            // while apostrophes and double quotes become &apos; and &quot;.
            Assert.Equal("&amp;lt; &apos;x&apos; &quot;", UtilStrings.ReplaceUnsafeChars("&lt; 'x' \""));
            MilitaryQuote quote = new MilitaryQuote("Know thyself", "Sun Tzu");
            // The text is wrapped in double quotes, and the author goes on a new line after five
            // spaces and a dash.
            Assert.Equal("\"Know thyself\"\n     -Sun Tzu", quote.GetEntireFormattedQuote());

            // A flash shows, then hides itself, also after a disable cut an earlier one short.
            Play play = new Play();
            GameObject flash = new GameObject("Flash");
            flash.AddComponent<MeshRenderer>();
            MuzzleFlash muzzleFlash = flash.AddComponent<MuzzleFlash>();
            muzzleFlash.ShowMuzzleFlash();
            Assert.True(flash.renderer.enabled);
            // Turning the object off and on between the two shows checks that the later show still
            // hides the renderer within half a second.
            flash.SetActive(false);
            flash.SetActive(true);
            muzzleFlash.ShowMuzzleFlash();
            play.Game.Wait(0.5f);
            Assert.False(flash.renderer.enabled);
        }

        [Fact]
        public void AReloadPlaysAndStopsItsSoundAndQuittingMutesTheGame()
        {
            Play play = WeaponTests.WithRifle();
            play.Game.Call("WeaponManager.Attack");
            play.Game.Wait(0.5f);
            play.Game.Call("WeaponManager.Reload");
            // Playing holds only the sounds still sounding, while Played records every sound
            // started, so an interrupted reload must drop out of Playing.
            Assert.Contains(MasterAudio.Playing, v => v.soundName == "reload");
            play.Game.Call("WeaponManager.InterruptReload");
            Assert.DoesNotContain(MasterAudio.Playing, v => v.soundName == "reload");
            play.Game.Call("WeaponManager.PlayOutOfAmmoSound");
            Assert.Contains("out_of_ammo", MasterAudio.Played);

            play.Game.Call("PanelManager.QuitToMenu");
            // After quitting to the menu no new sound is recorded, so the count taken here must
            // stay the same.
            int played = MasterAudio.Played.Count;
            play.Game.Call("WeaponManager.PlayOutOfAmmoSound");
            Assert.Equal(played, MasterAudio.Played.Count);
        }
    }
}
