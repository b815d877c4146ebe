/*
 * Reads settings, forbidden frequencies and profile step lists from the SD card, and plays the
 * steps on one PWM output in a background thread. ConfigReader supplies ActiveDuration,
 * PauseDuration and CyclesToDo and turns a profile into a list of ZapperFrequencies steps.
 * ZapperCycleThread runs CyclesToDo cycles, each spending about ActiveDuration seconds on steps
 * taken in file order or at random, followed by a pause of PauseDuration seconds. Steps above 16
 * Hz set the PWM frequency directly, while lower ones are made by switching the duty cycle between
 * 0 and 1 with sleeps. A _running flag set by Start and cleared by Stop is polled by every loop,
 * and progress goes to the LCD each second.
 */
using Microsoft.SPOT;
using System;
using System.Collections;
using Microsoft.SPOT.IO;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.SPOT.Hardware;

namespace OpenZapper
{

    /// <summary>
    /// Runs the zapper cycles in a dedicated thread
    /// </summary>
    public class ZapperCycleThread : IDisposable
    {

        #region Private variables

        /// <summary>
        /// In this code a duty cycle of 1 is the idle level and 0 the active level:
        /// SetZapperFrequency writes 1 - ratio, so StopZapper's ratio 0 becomes duty cycle 1.
        /// </summary>
        private PWM _zapperPwm;

        private OutputPort _softPWM;

        private ConfigReader _config;

        private ZapperProfiles _currentProfile;

        private IZapperCallback _callback;

        private MicroLiquidCrystal.Lcd _lcd;
 
        /// <summary>
        /// Written by Start and Stop on the caller's thread and polled by every loop in the cycle
        /// thread; clearing it is the only way the work is asked to end early.
        /// </summary>
        private Boolean _running = false;
        /// <summary>
        /// Main thread
        /// </summary>
		private Thread m_Thread = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="zapperPwm">The Zapper PWM instance</param>
        public ZapperCycleThread(PWM zapperPwm, ConfigReader config, MicroLiquidCrystal.Lcd lcd, IZapperCallback callback)
        {
            // Only stores the shared objects; no thread exists until Start is called.
            this._zapperPwm = zapperPwm;
            this._config = config;
            this._callback = callback;
            this._lcd = lcd;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Start the zapper cycles in a thread
        /// </summary>
        public void Start(ZapperProfiles Profile)
        {
            // If a thread is already alive and running, no new one is created and only this field
            // changes.
            this._currentProfile = Profile;

			// Check for already existing thread. A stopped one is waited for, and one that has
			// ended is replaced.
            if (null != m_Thread && !this._running)
            {
                m_Thread.Join();
            }
            // A thread that finished its cycles on its own leaves _running set, so the Join above
            // is skipped and IsAlive alone decides that a new thread is made.
            if (null == m_Thread || !m_Thread.IsAlive)
            {
                // Create the thread
                m_Thread = new Thread(startThread);
                m_Thread.Priority = ThreadPriority.Normal;
                // Set before the thread starts, so a Stop that comes first is kept. Stop clears
                // it, and every loop checks it so the work ends within about one second or one
                // slow period.
                this._running = true;
                m_Thread.Start();
            }
        }

        /// <summary>
        /// Stop the zapper cycles thread
        /// </summary>
        public void Stop()
        {
            // Returns without waiting for the thread; the thread ends once its current sleep
            // finishes and it sees the cleared flag.
            this._running = false;
            this.StopZapper();
            this._callback.ZapperStandby();
        }

        #endregion

        #region Private methods
        /// \internal
        /// <summary>
        /// Real thread starter
        /// </summary>
        private void startThread()
        {
            // Set default settings
            this.StopZapper();
            // StopZapper has already written the idle duty cycle, so the output starts in its idle
            // state.
            this._zapperPwm.Start();
            this._callback.ZapperStandby();


            // Load preprogramme and start it
            ArrayList steps = this._config.getProfileData(this._currentProfile);
            if(steps.Count>0)
            {
                // With 4 steps, maxIndex is 3 and random.Next(4) picks an index from 0 to 3.
                int maxIndex = steps.Count-1;
                int i=0;
                
                if (this._currentProfile.Random)
                {
                    for (i = 0; i < this._config.CyclesToDo; i++)
                    {
                        // Counts down in seconds; each step returns what is left, which can fall
                        // below zero after a slow step.
                        long remainingCycleDuration = this._config.ActiveDuration;
                        // A new generator is seeded from the clock every cycle; the cast keeps
                        // only the low 32 bits of the tick count.
                        Random random = new Random((int)DateTime.Now.Ticks);

                        while (remainingCycleDuration > 0 && this._running)
                        {
                            int randomIndex = random.Next(maxIndex + 1);
                            remainingCycleDuration = PerformFrequencyStep((ZapperFrequencies)steps[randomIndex], remainingCycleDuration);
                        }

                        // Here the pause comes before the stop check, so after Stop one pause
                        // iteration still runs, about one second, before the loop breaks.
                        this.PerformPause(this._config.PauseDuration);

                        if (!this._running)
                        {
                            break;//Stop process
                        }
                    }
                }
                else
                {
                        // Declared outside the cycle loop, so each cycle continues from the step
                        // after the one where the previous cycle ended. With steps A, B and C, a
                        // cycle that ends during B is followed by one that starts with C.
                        int stepIndex = 0;  

                        for(i=0; i<this._config.CyclesToDo;i++)
                        {
                            long remainingCycleDuration = this._config.ActiveDuration;
                            
                            while (remainingCycleDuration > 0 && this._running)
                            {
                                remainingCycleDuration = PerformFrequencyStep((ZapperFrequencies)steps[stepIndex],remainingCycleDuration);
                                stepIndex++;
                                if(!(stepIndex<steps.Count)) { stepIndex=0; }
                            }
                            if (!this._running)
                            {
                                break;//Stop process
                            }
                            // A pause follows every completed cycle, the last one included.
                            this.PerformPause(this._config.PauseDuration);
                        }
 
                }
            }
        }

        private void StartZapper()
        {
                  this.SetZapperFrequency(2500, 0.5); 
        }

        private void StopZapper()
        {
                    if (null != this._zapperPwm)
                    {
                        // SetZapperFrequency reports ZapperRunning on success even here, which is
                        // why Stop, startThread and PerformPause call ZapperStandby right after
                        // StopZapper.
                        this.SetZapperFrequency(2500, 0);
                    }
        }

        private void PerformPause(long pauseDuration)
        {
            // A separate countdown for the display; the loop counter i caps the number of
            // one-second sleeps at pauseDuration.
            long pauseTime = pauseDuration;

                this.StopZapper();
                this._callback.ZapperStandby();
                // With PauseDuration 1200, this runs up to 1200 one-second sleeps and shows 1199
                // down to 0. A zero or negative duration skips the loop, but ZapperPauseEnded is
                // still reported.
                for (long i = 0; i < pauseDuration; i++)
                {
                    Thread.Sleep(1000);
                    pauseTime--;
                    this._lcd.Clear();
                    this._lcd.WriteLine(0, "Pause Cycle");
                    this._lcd.WriteLine(1, "Ramaining " + pauseTime + "s");
                    if (pauseTime <= 0)
                    { 
                        break; 
                    }

                    // Stop is checked after each sleep, so a stopped pause returns within about a
                    // second and skips ZapperPauseEnded.
                    if (!this._running)
                    {
                        return;//Stop process
                    }
                }
                this._callback.ZapperPauseEnded();
 
        }

        /// <summary>
        /// Runs one step and returns the cycle seconds still left. Frequencies above 16 Hz use the
        /// hardware PWM frequency, and 16 Hz or less are made by hand in StartSlowFrequencies.
        /// </summary>
        private long PerformFrequencyStep(ZapperFrequencies data, long remainingCycleDuration)
        {
            this.StopZapper();
                    // Calculate delay for ON/OFF ratio
                    long Frequency = data.Frequency;

                    if (Frequency > 16)
                    {
                        // Ratio is a double percentage, so 90 becomes 0.9, and SetZapperFrequency
                        // writes duty cycle 0.1. If setting the frequency throws, the step is
                        // retried at 16 Hz.
                        if (!this.SetZapperFrequency(Frequency, data.Ratio / 100))
                        {
                            this._lcd.Clear();
                            this._lcd.WriteLine(0, "Running Min 16Hz");
                            Frequency = 16;
                            this.SetZapperFrequency(Frequency, data.Ratio / 100);
                        }
                        else
                        {
                            this._lcd.Clear();
                            this._lcd.WriteLine(0, "Running " + Frequency + "Hz");
                        }
                        
                        long durationTime = data.DurationSec;

                        // Each second is charged to both this step and the cycle. A 60 s step with
                        // 45 s left in the cycle runs 45 s and returns 0.
                        for (int i = 0; i < data.DurationSec; i++)
                        {
                            Thread.Sleep(1000);
                            durationTime--;
                            remainingCycleDuration--;
                            this._lcd.Clear();
                            this._lcd.WriteLine(0, "Running " + Frequency + "Hz");
                            this._lcd.WriteLine(1, durationTime + "s|Cycle:" + remainingCycleDuration + "s");
                            if (remainingCycleDuration <= 0)
                            {
                                break;
                            }
                            if (!this._running)
                            {
                                // Returning the remainder lets the caller's loop see the cleared
                                // flag and end the cycle.
                                return remainingCycleDuration;//Stop process
                            }
                        }
                    }
                    else
                    {
                        //calculate times
                        this.StartSlowFrequencies(Frequency, data.Ratio / 100, data.DurationSec);
                        // A slow step is charged its full duration at once, even if it was stopped
                        // early or exceeds the remainder. With 10 s left and a 30 s step, the
                        // result is -20, which ends the cycle.
                        remainingCycleDuration = remainingCycleDuration - data.DurationSec;
                    }

            return remainingCycleDuration;
        }

        /// <summary>
        /// Ratio arrives as a fraction (already divided by 100), and Duration is in seconds.
        /// </summary>
        private void StartSlowFrequencies(long Frequency, double Ratio, double Duration)
         {
            double durationMS = Duration * 1000;

            // The division is done on longs before the result becomes a double, so the period is
            // truncated. For example, 3 Hz gives 333 ms instead of 333.3 ms, and 7 Hz gives 142. A
            // frequency of zero would throw here.
            double cycleMS = 1000 / Frequency;
            // Both phases are truncated to whole milliseconds. At 3 Hz with ratio 0.9, cycleMS is
            // 333, onTime is 299 (from 299.7) and offTime is 34.
            int onTime = (int)(cycleMS * Ratio);
            int offTime = (int)(cycleMS - onTime);

            this._lcd.Clear();
            this._lcd.WriteLine(0, "Running " + Frequency + "Hz");
            this._lcd.WriteLine(1, "For " + Duration + "s ...");

            
            // The PWM frequency is held while the duty cycle alone switches the output: 0 is the
            // on phase and 1 the off phase, matching the 1 - ratio mapping in SetZapperFrequency.
            this._zapperPwm.Frequency = 2500;
            while (durationMS > 0 && this._running)
            {
                 this._zapperPwm.DutyCycle = 0;
                        Thread.Sleep(onTime);

                        this._zapperPwm.DutyCycle = 1;
                        Thread.Sleep(offTime);
                 // The flag is checked once per period. For 30 s at 3 Hz, 30000 ms minus 333 per
                 // pass stays above zero after 90 passes (30 ms left), so 91 periods run, about
                 // 30.3 s.
                 durationMS = durationMS - cycleMS;
            }
        }

        /// <summary>
        /// Shutdown all and terminate thread
        /// </summary>
        public void Dispose()
        {
            // Acts only while the flag is set; after an explicit Stop, Dispose does nothing and
            // does not join the thread.
            if (this._running)
            {
                this.Stop();

                //Stop main thread
                if (null != m_Thread)
                {
                    try
                    {
                        // Stop has cleared the running flag, so the thread ends by itself. It is
                        // waited for, and the field is cleared so Start could create a new thread.
                        m_Thread.Join();
                        m_Thread = null;
                    }
                    catch (Exception )
                    {
                        Debug.GC(false);
                    }

                }
            }
        }

        /// <summary>
        /// Set the zapper frequency
        /// </summary>
        /// <param name="frequency">Frequency in Hz</param>
        /// <param name="ratio">ON/OFF ratio between 0.00 and 1</param>
        private Boolean SetZapperFrequency(double frequency, double ratio)
        {
            // Returns true only when both PWM writes succeed; the running callback is sent only in
            // that case.
            bool res = false;
            if (null == this._zapperPwm)
            {
                return false;
            }
            try
            {
                // Duty cycle is written before frequency. A ratio of 0.9 gives 0.1, and ratio 0
                // gives 1, the idle value.
                this._zapperPwm.DutyCycle = (1-ratio);
                this._zapperPwm.Frequency = frequency;

                res = true;

                this._callback.ZapperRunning();
            }
            catch (Exception pwmEx)
            {
                // On failure the frequency is set to 16 and false is returned, and
                // PerformFrequencyStep then sets 16 Hz again with the step's ratio.
                this._zapperPwm.Frequency = 16;
                Debug.Print(pwmEx.Message);
            }

            return res;
        }
        #endregion

    }

    /// <summary>
    /// One step of a profile: frequency in Hz, ratio as a percentage that is divided by 100 where
    /// it is used, and duration in seconds.
    /// </summary>
    public class ZapperFrequencies
    {
        #region Private variables
        private long _frequency;

        private double _ratio;

        private long _duration;
        #endregion

        #region Getter/Setter

        public long Frequency
        {
            get { return this._frequency; }
            set { this._frequency = value; }
        }

        public double Ratio
        {
            get { return this._ratio; }
            set { this._ratio = value; }
        }
        public long DurationSec
        {
            get { return this._duration; }
            set { this._duration = value; }
        }
        #endregion

        #region Constructors
        public ZapperFrequencies(long frequency, double ratio, long duration)
        {
            this.Frequency = frequency;
            this.Ratio = ratio;
            this.DurationSec = duration;
        }
        #endregion
    }

    /// <summary>
    /// Names either a .txt file under SD\Sequences or one of the three built-in profiles; Random
    /// selects the shuffled playing order.
    /// </summary>
    public class ZapperProfiles
    {
        #region Private variables

        private string _name;

        private Boolean _randomProfile = false;

        #endregion

        #region Getter/Setter

        public string ProfileName
        {
            get { return this._name; }
            set { this._name = value; }
        }
        public Boolean Random
        {
            get { return this._randomProfile; }
            set { this._randomProfile = value; }
        }

        #endregion

        #region Constructors

        public ZapperProfiles(string profileName, Boolean random)
        {
            this.ProfileName = profileName;
            this.Random = random;
        }
        #endregion
    }

    #region OpenZapper config and profiles

    /// <summary>
    /// Holds the cycle settings and profile list. The public duration fields keep their defaults
    /// when the settings file is missing or lacks a line for them.
    /// </summary>
    public class ConfigReader
    {
        #region Private variables

        private string SettingsFile;

        private ArrayList Profiles = new ArrayList();

        private ArrayList ForbiddenFrequencies = new ArrayList();

        /// <summary>
        /// Seconds, since each unit is spent as one one-second sleep: by default 420 s active, 1200
        /// s pause and 3 cycles.
        /// </summary>
        public long ActiveDuration = 420;
        public long PauseDuration = 1200;
        public int CyclesToDo = 3;
        private long BeepFrequency = 10000;
        #endregion




        #region Constructors

        public ConfigReader(string Filename)
        {
            //Sd Card check
            SettingsFile = Path.Combine("SD", Filename);

            // The volumes are only printed; nothing here checks that the card is present.
            var volume = VolumeInfo.GetVolumes();
            foreach (VolumeInfo v in volume)
            {
                Debug.Print(v.RootDirectory.ToString());
                Debug.Print(v.TotalFreeSpace.ToString());
                Debug.Print(v.IsFormatted.ToString());
                Debug.Print(v.VolumeID.ToString());
            }
        }
        #endregion




        #region Config Loading Methods


        /// <summary>
        /// Accepts non-empty lines that do not start with "//"; "x // note" is accepted and "//
        /// note" is rejected.
        /// </summary>
        private bool IsValidLine(string Line)
        {

            if (Line.Length > 0)
            {
                // A null line is never passed here because the caller checks for it first.
                if (Line.IndexOf("//") != 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsProfileSection(string line)
        {
            // Any "[" marks a section unless "//" appears anywhere on the line, so "[Main]" counts
            // and "[Main] // x" does not.
            if (line.Length > 0 && line.IndexOf("[") >= 0 && line.IndexOf("//") == -1) 
                return true;

            return false;
        }

        /// <summary>
        /// Removes every occurrence of the name and parses what remains, so "ActiveDuration=300"
        /// gives 300. Returns -1 when the name is absent or the rest is not a number, so -1 itself
        /// can never be set.
        /// </summary>
        private long CheckForLongValue(string settingLine,string SettingName, long defaultValue)
        {
            if (settingLine.IndexOf(SettingName) >= 0)
            {
                try
                {
                    StringBuilder sb = new StringBuilder(settingLine);
                    string str = sb.Replace(SettingName, "").ToString();
                    return Int64.Parse(str);
                }
                catch (Exception ex)
                {
                    Debug.Print("CheckForLongValue error when loading setting " + SettingName + " -> " + ex.Message);
                }
            }

            return -1;
        }

        public void LoadSettings()
        {
                if (File.Exists(SettingsFile))
                {
                    long temp = 0;
                    using (StreamReader sr = new StreamReader(SettingsFile))
                    {
                        string line;
                        // Reading stops at the first section line, so only settings above any
                        // section header are applied.
                        while ((line = sr.ReadLine()) != null && !this.IsProfileSection(line))
                        {
                            if (this.IsValidLine(line)  && !this.IsProfileSection(line))
                            {

                                // Names are tried in a fixed order, and each line sets at most the
                                // first one it contains.
                                temp = this.CheckForLongValue(line, "ActiveDuration=", 420);
                                if (!(temp == -1)) { ActiveDuration = temp; }
                                else
                                {
                                    temp = this.CheckForLongValue(line, "PauseDuration=", 1200);
                                    if (!(temp == -1)) { PauseDuration = temp; }
                                    else
                                    {
                                        temp = this.CheckForLongValue(line, "CyclesToDo=", 3);
                                        if (!(temp == -1)) { CyclesToDo = (int)temp; }
                                        else
                                        {
                                            temp = this.CheckForLongValue(line, "BeepFrequency=", 10000);
                                            if (!(temp == -1)) { BeepFrequency = temp; }
                                        }
                                    }
                                }
                            }
                        }


                    }
                }

                // Runs even when the settings file is missing; each call appends to the list, so
                // repeated calls add duplicate entries.
                LoadForbiddenFrequencies();
        }

        private void LoadForbiddenFrequencies()
        {
            if (File.Exists(Path.Combine("SD", "forbidden_frequencies.txt")))
            {
                using (StreamReader sr = new StreamReader(Path.Combine("SD", "forbidden_frequencies.txt")))
                {
                    //Load lines
                    string line = sr.ReadLine();
                    
                    try
                    {
                        // When ReadLine returns null at the end, line.Length throws
                        // NullReferenceException, which the handler below catches and which ends
                        // the loop.
                        while (!(sr.BaseStream.Position > sr.BaseStream.Length))
                        {
                            line = sr.ReadLine();
                            if (line.Length > 0)
                            {
                                try
                                {
                                    // Each non-empty line must be a whole number; other lines are
                                    // printed and skipped.
                                    this.ForbiddenFrequencies.Add(Int64.Parse(line));
                                }
                                catch (Exception ex)
                                {
                                    Debug.Print(ex.Message);
                                }
                            }
                        }
  
                    }
                    catch (NullReferenceException)
                    {
                        Debug.Print("Reached end of Forbidden Frequencies file");
                    }
                    catch (Exception) { }//Do nothing just continue




                }
            }
        }
        /// <summary>
        /// An exact match against a linear scan of the list; entries were boxed as long by
        /// Int64.Parse, so the unboxing cast matches.
        /// </summary>
        public Boolean isForbiddenFrequency(long frequency)
        {
            if (ForbiddenFrequencies.Count == 0)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < ForbiddenFrequencies.Count; i++)
                {
                    if(frequency == (long)ForbiddenFrequencies[i]){
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion


        #region Profile loaders

        /// <summary>
        /// Returns true whenever the folder exists, even when it holds no .txt files and the list
        /// stays empty. The three built-in profiles are added only when the folder is absent.
        /// </summary>
        public bool LoadProfiles()
        {
            string sequencesFolder = Path.Combine("SD", "Sequences") + Path.DirectorySeparatorChar;
            if (Directory.Exists(sequencesFolder))
            {
                string[] files = System.IO.Directory.GetFiles(sequencesFolder);
                foreach (string s in files)
                {
                    try
                    {
                        System.IO.FileInfo fi = new System.IO.FileInfo(s);
                        // The comparison is case-sensitive, so a file ending in ".TXT" is not
                        // listed.
                        if (fi.Extension.Equals(".txt"))
                        {

                            //Check if Random or not
                            using (StreamReader sr = new StreamReader(s))
                            {
                                Boolean isRandom = false;

                                string firstLine = sr.ReadLine();
                                // The first line is only checked for "Random"; an empty file makes
                                // firstLine null, the exception is printed and that file is
                                // skipped.
                                if (firstLine.IndexOf("Random") >= 0)
                                {
                                    isRandom = true;
                                }
                                // The profile name is the file name with ".txt" removed, so
                                // "Sleep.txt" becomes "Sleep".
                                StringBuilder sb = new StringBuilder(fi.Name);
                                sb.Replace(".txt","");
                                this.Profiles.Add( new ZapperProfiles(sb.ToString(), isRandom));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.Print(ex.Message);
                    }
                }

                return true;
            }

            this.Profiles.Add(new ZapperProfiles("DEFAULT 1Khz", false));
            this.Profiles.Add(new ZapperProfiles("DEFAULT 2.5Khz", false));
            this.Profiles.Add(new ZapperProfiles("DEFAULT 30Khz", false));
            return false;

        }
        public ArrayList getProfileData(ZapperProfiles profile)
        {
            ArrayList steps = new ArrayList();

            // Any name containing "DEFAULT " is never read from disk; unless it equals one of the
            // three names below, it yields an empty list.
            if (profile.ProfileName.IndexOf("DEFAULT ") >= 0)
            {
                //Load default profiles
                if (profile.ProfileName.Equals("DEFAULT 1Khz"))
                {
                    steps.Add(new ZapperFrequencies(1000, 90, 60)); 
                }
                else if (profile.ProfileName.Equals("DEFAULT 2.5Khz"))
                {
                    steps.Add(new ZapperFrequencies(2500, 90, 60)); 
                }
                else if (profile.ProfileName.Equals("DEFAULT 30Khz"))
                {
                    // Each step lasts 420 s, the default ActiveDuration, so each cycle uses up one
                    // step. Because the ordered loop keeps its step index between cycles, the
                    // three default cycles play the three 30000 Hz steps, and the 10000 Hz step
                    // would come only on a fourth cycle.
                    steps.Add(new ZapperFrequencies(30000, 50, 420));
                    steps.Add(new ZapperFrequencies(30000, 50, 420));
                    steps.Add(new ZapperFrequencies(30000, 50, 420));
                    steps.Add(new ZapperFrequencies(10000, 50, 420));
                }
                
            }
            else
            {
                string sequencesFolder = Path.Combine("SD", "Sequences") + Path.DirectorySeparatorChar;

                try
                {
                    using (StreamReader sr = new StreamReader(sequencesFolder+profile.ProfileName+".txt"))
                    {
                        // This skips the first line, the one LoadProfiles checked for "Random".
                        string line = sr.ReadLine();

                        try
                        {
                            while (!(sr.BaseStream.Position > sr.BaseStream.Length))
                            {
                                line = sr.ReadLine();
                                // Each line has the form frequency|ratio|seconds. Lines with
                                // another field count are skipped, and frequencies on the
                                // forbidden list and steps shorter than a second are dropped.
                                string[] fields = line.Trim().Split("|".ToCharArray());
                                if (fields.Length == 3)
                                {
                                    try
                                    {
                                        long frequency = Int64.Parse(fields[0]);
                                        long duration = Int64.Parse(fields[2]);
                                        if (!this.isForbiddenFrequency(frequency) && duration > 0)
                                        {

                                            // The ratio is parsed as a double percentage, and
                                            // PerformFrequencyStep later divides it by 100.
                                            steps.Add(new ZapperFrequencies(frequency, Double.Parse(fields[1]), duration));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Debug.Print("Error when parsing data:" + ex.Message);
                                    }
                                }


                            }
                        }
                        catch (NullReferenceException)
                        {
                            // The end of the file arrives here as a NullReferenceException from
                            // line.Trim() once ReadLine returns null.
                            Debug.Print("Reached end of file " + sequencesFolder + profile.ProfileName);
                        }
                        catch (Exception) { }//Do nothing just continue




                    }
                }
                catch (Exception ex)
                {
                    // Opening failures, such as a missing file, are printed and leave the list
                    // empty.
                    Debug.Print(ex.Message);
                }
            }

            return steps;
        }

        #endregion

        public int getProfilesSize()
        {
            return this.Profiles.Count;
        }

        /// <summary>
        /// Only the upper bound is checked: an index at or past Count returns null, and a negative
        /// one reaches the ArrayList indexer, which throws.
        /// </summary>
        public ZapperProfiles getProfileByIdx(int idx)
        {
            if (idx < this.Profiles.Count)
            {
                return (ZapperProfiles)this.Profiles[idx];
            }
            return null;
        }
    }
    #endregion
}
