/*
 * Starts the device. It sets up the red LED on D13, a PWM channel on D3 and the LCD, and shows a
 * banner. It then loads profiles and settings from the SD card and starts the first profile in a
 * ZapperCycleThread. The program also receives that thread's callbacks, so the red LED is off in
 * standby, on while a frequency is set, and flipped after each finished pause.
 */
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;
using SecretLabs.NETMF.Hardware;
using SecretLabs.NETMF.Hardware.Netduino;

using MicroLiquidCrystal;


namespace OpenZapper
{
    public class Program : IZapperCallback
    {
        #region Private variables



        private OutputPort redLED;
        private bool redLEDValue = false;

        private OutputPort yellowLED;

        ConfigReader mainConfig;
        ZapperProfiles currentProfile;

        ZapperCycleThread zapperThread;

        PWM zapperPwm;

        Lcd lcd;



        #region Netduino Pins

        private Cpu.Pin LCDrs = Pins.GPIO_PIN_D0;
        private Cpu.Pin LCDenable = Pins.GPIO_PIN_D1;
        private Cpu.Pin LCDd4 = Pins.GPIO_PIN_D4;
        private Cpu.Pin LCDd5 = Pins.GPIO_PIN_D5;
        private Cpu.Pin LCDd6 = Pins.GPIO_PIN_D6;
        private Cpu.Pin LCDd7 = Pins.GPIO_PIN_D7;
        private Cpu.Pin LCDbl = Pins.GPIO_PIN_D2;

        private Cpu.PWMChannel ZAPPER_PULSES_OUTPUT = PWMChannels.PWM_PIN_D3;
        #endregion

        #endregion

        #region Constructors




        public Program()
        {
            redLED = new OutputPort(Pins.GPIO_PIN_D13, false);

            this.zapperPwm = new PWM(ZAPPER_PULSES_OUTPUT, 2500, 0, false);

            this.lcd = new Lcd(PinArrayFactory.FromPin4bit(LCDbl, LCDrs, LCDenable, LCDd4, LCDd5, LCDd6, LCDd7), 2, 16);

            this.lcd.Begin();
            Debug.Print("OPENZAPPER 1.0");
            this.lcd.WriteLine(0, "OPEN ZAPPER v1.0");

            mainConfig = new ConfigReader("settings.txt");



            // The first profile is taken either way. If the Sequences folder exists but has no
            // .txt files, this is null, and no cycle is started.
            if (mainConfig.LoadProfiles())
            {
                //Set first profil
                currentProfile = mainConfig.getProfileByIdx(0);
            }
            else
            {
                //Set first profil
                currentProfile = mainConfig.getProfileByIdx(0);
            }
            // Settings are loaded after the profiles but before the thread starts, so the cycle
            // durations and the forbidden-frequency list that step parsing checks are already in
            // place.
            mainConfig.LoadSettings();


            zapperThread = new ZapperCycleThread(this.zapperPwm, this.mainConfig,this.lcd, this);
            if (null != this.currentProfile)
            {
                StartZapperCycle(this.currentProfile);
            }
            else
            {
                Debug.Print("No profile found on the SD card");
                this.lcd.WriteLine(1, "No profile found");
            }

        

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// All setup happens in the constructor, which also starts the cycle thread.
        /// </summary>
        public static void Main()
        {
            new Program();
        }

        /// <summary>
        /// The thread receives the currentProfile field, so that field must hold the wanted profile
        /// before this is called.
        /// </summary>
        public void StartZapperCycle(ZapperProfiles Profile)
        {
            this.zapperThread.Start(this.currentProfile);
        }


        /// <summary>
        /// Reads the port's current level and writes the opposite, so each finished pause flips the
        /// LED.
        /// </summary>
        public void ZapperPauseEnded()
        {

            //Toogle led
            redLED.Write(!redLED.Read());
        }

        public void ZapperStandby()
        {
            redLED.Write(false);
        }

        public void ZapperRunning()
        {
            redLED.Write(true);
        }

        #endregion







 

    }
}
