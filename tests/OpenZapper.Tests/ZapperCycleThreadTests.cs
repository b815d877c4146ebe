/*
 * Tests ZapperCycleThread with a PWM object, an Lcd over pin ports and this class as its callback,
 * and also launches the built program as a separate process. Each test writes settings.txt and
 * Sequences/TEST.txt into a fresh SdFolder before ConfigReader loads them. The callbacks and the
 * test thread both touch _events, so every access is locked, and the tests poll with WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MicroLiquidCrystal;
using Microsoft.SPOT.Hardware;
using SecretLabs.NETMF.Hardware.Netduino;
using Xunit;

namespace OpenZapper.Tests
{
    public class ZapperCycleThreadTests : IDisposable, IZapperCallback
    {
        private SdFolder _sd = new SdFolder();

        private PWM _pwm = new PWM(PWMChannels.PWM_PIN_D3, 2500, 0, false);

        // "Hz/DutyCycle" at each ZapperRunning, "standby" and "pause ended"
        private List<string> _events = new List<string>();

        private ZapperCycleThread _zapper;

        public void Dispose()
        {
            this._sd.Dispose();
        }

        void IZapperCallback.ZapperRunning()
        {
            lock (this._events) { this._events.Add(this._pwm.Frequency + "/" + this._pwm.DutyCycle); }
        }

        void IZapperCallback.ZapperStandby()
        {
            lock (this._events) { this._events.Add("standby"); }
        }

        void IZapperCallback.ZapperPauseEnded()
        {
            lock (this._events) { this._events.Add("pause ended"); }
        }

        /// <summary>
        /// The events but the stopped output and standby
        /// </summary>
        private string[] Steps()
        {
            // '2500/1' is 2500 Hz at duty 1, which is what the PWM is expected to hold while the
            // output is stopped (see the Stop test).
            lock (this._events) { return this._events.Where(e => e != "2500/1" && e != "standby").ToArray(); }
        }

        private void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Fails after 15 s instead of hanging. Sleep(1) keeps the poll from spinning.
                Assert.True(watch.ElapsedMilliseconds < 15000, "timed out");
                Thread.Sleep(1);
            }
        }

        private ZapperProfiles StartZapper(string settings, string sequence)
        {
            this._sd.Write("settings.txt", settings).Write("Sequences/TEST.txt", sequence);
            ConfigReader config = new ConfigReader("settings.txt");
            config.LoadProfiles();
            config.LoadSettings();
            // Pins D2, D0 and D1 are backlight, RS and enable, and D4 to D7 are the data lines.
            Lcd lcd = new Lcd(PinArrayFactory.FromPin4bit(Pins.GPIO_PIN_D2, Pins.GPIO_PIN_D0, Pins.GPIO_PIN_D1, Pins.GPIO_PIN_D4, Pins.GPIO_PIN_D5, Pins.GPIO_PIN_D6, Pins.GPIO_PIN_D7), 2, 16);
            lcd.Begin();
            this._zapper = new ZapperCycleThread(this._pwm, config, lcd, this);
            ZapperProfiles profile = config.getProfileByIdx(0);
            this._zapper.Start(profile);
            return profile;
        }

        /// <summary>
        /// Runs the program in the SD folder's working folder and returns what it printed
        /// </summary>
        private string RunProgram()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "OpenZapper.dll"));
            start.RedirectStandardOutput = true;
            start.WorkingDirectory = this._sd.WorkingFolder;

            using (Process program = Process.Start(start))
            {
                // On a 20 s timeout the process is killed before the test fails, so it doesn't
                // outlive the run.
                if (!program.WaitForExit(20000))
                {
                    program.Kill();
                    Assert.Fail("the program did not end");
                }
                Assert.Equal(0, program.ExitCode);
                return program.StandardOutput.ReadToEnd();
            }
        }

        [Fact]
        public void ProgramPlaysTheFirstProfileOnThePwm()
        {
            this._sd.Write("settings.txt", "ActiveDuration=1\nPauseDuration=0\nCyclesToDo=1\n").Write("Sequences/TEST.txt", "TEST\n123|50|1\n");

            // Ratio 50 in the sequence shows up as duty cycle 0.5 on the PWM line at 123 Hz.
            Assert.Contains("PWM 123 Hz, duty cycle 0.5", this.RunProgram());

            // Without a profile in the Sequences folder, it says so and starts nothing
            File.Delete(Path.Combine("SD", "Sequences", "TEST.txt"));
            Assert.Contains("No profile found", this.RunProgram());
        }

        [Fact]
        public void SequentialStepsResumeAcrossCycles()
        {
            this.StartZapper("ActiveDuration=1\nPauseDuration=1\nCyclesToDo=2\n", "TEST\n100|50|1\n200|75|1\n300|50|1\n");

            this.WaitFor(() => this.Steps().Count(e => e == "pause ended") == 2);

            // With two cycles of one second each, one step plays per cycle, and cycle two resumes
            // at 200 instead of restarting at 100. Ratio 75 gives duty 0.25 and 50 gives 0.5, so
            // duty is 1 − ratio/100.
            Assert.Equal(new[] { "100/0.5", "pause ended", "200/0.25", "pause ended" }, this.Steps());
        }

        [Fact]
        public void RandomStepsAreTheProfilesLines()
        {
            this.StartZapper("ActiveDuration=3\nPauseDuration=0\nCyclesToDo=1\n", "Random\n100|50|1\n200|75|1\n300|25|1\n");

            this.WaitFor(() => this.Steps().Contains("pause ended"));

            string[] steps = this.Steps();
            // Three seconds of one-second steps give three running events before the single 'pause
            // ended'. They may come in any order, and repeats are allowed.
            Assert.Equal(4, steps.Length);
            Assert.All(steps.Take(3), s => Assert.Contains(s, new[] { "100/0.5", "200/0.25", "300/0.75" }));
        }

        [Fact]
        public void SlowStepTogglesTheDutyCycleAtTheCarrier()
        {
            this.StartZapper("ActiveDuration=1\nPauseDuration=0\nCyclesToDo=1\n", "TEST\n10|50|1\n");
            int toggles = 0;
            double last = this._pwm.DutyCycle;

            this.WaitFor(() =>
            {
                // At 10 Hz the PWM stays on a 2500 Hz carrier and the step is made by switching
                // duty between 0 and 1. One second should give at least 10 changes, counted by
                // polling about every millisecond.
                Assert.Equal(2500, this._pwm.Frequency);
                toggles += this._pwm.DutyCycle != last ? 1 : 0;
                last = this._pwm.DutyCycle;
                Assert.True(last == 0 || last == 1);
                return this.Steps().Contains("pause ended");
            });

            Assert.True(toggles >= 10, toggles + " toggles");
            Assert.Equal(new[] { "pause ended" }, this.Steps());
        }

        [Fact]
        public void StopDuringAStepStopsTheOutput()
        {
            ZapperProfiles profile = this.StartZapper("ActiveDuration=3\nPauseDuration=1\nCyclesToDo=1\n", "TEST\n100|50|3\n");
            this.WaitFor(() => this.Steps().Length == 1);

            this._zapper.Stop();
            // The wait lets late events arrive before the checks: 'standby' must be last, and no
            // 'pause ended' may appear even though PauseDuration is 1.
            Thread.Sleep(1500);

            Assert.Equal(1, this._pwm.DutyCycle);
            Assert.Equal("standby", this._events.Last());
            Assert.Equal(new[] { "100/0.5" }, this.Steps());

            // Started again, it plays the profile again
            this._zapper.Start(profile);
            this.WaitFor(() => this.Steps().Length == 2);
            this._zapper.Stop();
        }
    }
}
