/*
 * Tests that build small object trees by hand and run single frames of PlayerLoopRunner to check
 * the per-frame behaviour of two of the game's UI components. The assembly attribute turns off
 * xUnit's parallel running for every test class. Tests that share the static frame loop and the
 * scene singletons therefore never overlap.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AirportCEO.Tests
{
    // The game's own MonoBehaviours driven by the stand-in's frame loop.
    public class EngineLoopTests
    {
        /// <summary>
        /// The frame loop is reset for each test, so objects from earlier tests are not updated.
        /// </summary>
        public EngineLoopTests() => PlayerLoopRunner.Reset();

        [Fact]
        public void ProgressBarFollowsItsPersonAndClampsItsFill()
        {
            var person = new GameObject("Passenger");
            var bar = new GameObject("ProgressBar");
            bar.AddComponent<SpriteRenderer>();
            var filler = new GameObject("Filler");
            filler.AddComponent<SpriteRenderer>();
            filler.transform.SetParent(bar.transform);
            var progressBar = bar.AddComponent<ProgressBarUI>();

            progressBar.Initialize(person.transform);
            // Initialize hides the bar until a percentage is set.
            Assert.False(bar.activeSelf);

            progressBar.SetProgressBarPercentage(1.5f);
            Assert.True(bar.activeSelf);
            // 1.5 is clamped to a full fill scale of 1.
            Assert.Equal(1f, filler.transform.localScale.x);

            person.transform.position = new Vector3(3f, 4f);
            PlayerLoopRunner.RunFrame();
            // After one frame the bar sits 0.75 above the person: (3, 4) becomes (3, 4.75).
            Assert.Equal(new Vector3(3f, 4.75f), bar.transform.position);
        }

        [Fact]
        public void SliderColourFollowsTheSliderValue()
        {
            var sliderObject = new GameObject("Slider");
            // The slider stays inactive until its colours and range are set.
            sliderObject.SetActive(false);
            var fill = new GameObject("Fill");
            fill.AddComponent<Image>();
            var fillArea = new GameObject("Fill Area");
            fill.transform.SetParent(fillArea.transform);
            fillArea.transform.SetParent(sliderObject.transform);
            var lerp = sliderObject.AddComponent<SliderColorLerp>();
            lerp.startColor = Color.black;
            lerp.endColor = Color.white;
            // SliderColorLerp brings a Slider with it, so GetComponent finds one without
            // AddComponent.
            Slider slider = sliderObject.GetComponent<Slider>();
            slider.maxValue = 10f;
            sliderObject.SetActive(true);

            slider.value = 5f;
            PlayerLoopRunner.RunFrame();
            // 5 of 10 is halfway, so black-to-white lerps to grey at 0.5.
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), fill.GetComponent<Image>().color);
        }
    }
}
