/*
 * Tests ConfigReader against files written into a temporary SD folder: how settings are parsed,
 * how steps are filtered, which built-in profiles exist without a Sequences folder, and how
 * profiles are named after sequence files. Each test gets a fresh SdFolder from the field
 * initializer, and Dispose restores the working folder and deletes the temporary one.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace OpenZapper.Tests
{
    public class ConfigReaderTests : IDisposable
    {
        private SdFolder _sd = new SdFolder();

        public void Dispose()
        {
            this._sd.Dispose();
        }

        [Fact]
        public void SettingsAreReadUpToTheFirstSection()
        {
            // Line by line: 7 is kept, the // line and the '-' line should be skipped, 4 is read,
            // 'two' is not a number, and PauseDuration=9 after [Sequence] must not replace 4.
            this._sd.Write("settings.txt", "ActiveDuration=7\n//ActiveDuration=5\n-\nPauseDuration=4\nCyclesToDo=two\n[Sequence]\nPauseDuration=9\n");
            ConfigReader config = new ConfigReader("settings.txt");

            config.LoadSettings();

            Assert.Equal(7, config.ActiveDuration);
            Assert.Equal(4, config.PauseDuration);
            // The test expects 3 when the CyclesToDo line can't be read as a number.
            Assert.Equal(3, config.CyclesToDo);
        }

        [Fact]
        public void ProfileDataDropsForbiddenFrequenciesAndLinesWithoutThreeFields()
        {
            // 200 is on the forbidden list, so its step is dropped. '300|50' has two fields and
            // 'not a step' has one, so only the 100 and 400 lines remain. The first line, TEST, is
            // the title, not a step.
            this._sd.Write("forbidden_frequencies.txt", "Forbidden\n200\n")
                .Write("Sequences/TEST.txt", "TEST\n100|50|1\n200|50|1\n300|50\nnot a step\n400|90|2\n");
            ConfigReader config = new ConfigReader("settings.txt");
            config.LoadProfiles();
            config.LoadSettings();

            ArrayList data = config.getProfileData(config.getProfileByIdx(0));

            Assert.Equal(new[] { "100|50|1", "400|90|2" }, data.Cast<ZapperFrequencies>().Select(f => f.Frequency + "|" + f.Ratio + "|" + f.DurationSec));
        }

        [Fact]
        public void BuiltInProfilesWithoutSequencesFolder()
        {
            ConfigReader config = new ConfigReader("settings.txt");

            // False means there is no Sequences folder, yet three built-in profiles are expected,
            // and the third has four steps.
            Assert.False(config.LoadProfiles());

            Assert.Equal(3, config.getProfilesSize());
            Assert.Equal("DEFAULT 30Khz", config.getProfileByIdx(2).ProfileName);
            Assert.Equal(4, config.getProfileData(config.getProfileByIdx(2)).Count);
        }

        [Fact]
        public void ProfilesAreNamedAfterTheSequenceFiles()
        {
            this._sd.Write("Sequences/ORDERED.txt", "In order\n100|50|1\n")
                .Write("Sequences/MIXED.txt", "Random order\n100|50|1\n")
                .Write("Sequences/notes.md", "Random\n");
            ConfigReader config = new ConfigReader("settings.txt");

            Assert.True(config.LoadProfiles());

            Assert.Equal(2, config.getProfilesSize());
            ZapperProfiles[] profiles = { config.getProfileByIdx(0), config.getProfileByIdx(1) };
            // Sorted so the check doesn't depend on profile order. 'Random order' as the title
            // marks MIXED random and 'In order' doesn't. notes.md is expected to add no profile.
            Assert.Equal(new[] { "MIXED True", "ORDERED False" }, profiles.Select(p => p.ProfileName + " " + p.Random).OrderBy(s => s));
        }
    }
}
