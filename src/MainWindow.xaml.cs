/*
 * Plays internet radio in a WPF window with NAudio and can record a station to MP3 at the same
 * time. A fixed station list feeds a list box that can be filtered as you type. Play builds a
 * WaveOutEvent over a MediaFoundationReader for the selected URL, and StopAudio tears down that
 * one device-reader pair before each new start and on stop. A DispatcherTimer sets five bars to
 * random heights while the device reports Playing, so the bars follow no audio data. Recording
 * opens its own reader on a thread-pool thread and encodes until the shared flag isOpnameActief is
 * cleared by the button, the stream ends or an error occurs. The worker reaches UI controls only
 * through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input; 
using System.IO;
using NAudio.Wave;
using NAudio.Lame;
using System.Threading.Tasks;

namespace Internetradioluisteren_3._0
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The device playing the current station, or null when nothing plays. A new one is created
        /// for each play and disposed by StopAudio. The volume handler and the timer both check it
        /// for null before using it.
        /// </summary>
        private IWavePlayer? outputDevice;
        /// <summary>
        /// Decoder for the playing station's stream, fed to outputDevice. It lives exactly as long
        /// as that device and is released with it in StopAudio. Recording never uses it and opens a
        /// reader of its own.
        /// </summary>
        private MediaFoundationReader? audioReader;
        /// <summary>
        /// Drives the bars. InitializeEqualizer sets it up, a successful play starts it and
        /// BtnStop_Click stops it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer eqTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// One shared instance for every tick, so all bar heights are drawn from one sequence.
        /// </summary>
        private Random random = new Random();
        /// <summary>
        /// True while a recording runs. The record button sets and clears it on the UI thread, and
        /// the loop in StartRecording reads it on a worker thread; clearing it is how a recording
        /// is stopped. The worker also clears it through the Dispatcher when the stream ends or
        /// fails, so the button can start a new recording.
        /// </summary>
        private bool isOpnameActief = false;

        public MainWindow()
        {
            // InitializeComponent must run first, because it creates StationListBox and the other
            // named controls that LoadStations and the handlers use.
            InitializeComponent();
            LoadStations();
            // This only sets up the timer; it does not start until a station plays.
            InitializeEqualizer();
        }

        private void InitializeEqualizer()
        {
            // Ten ticks a second, so the bars jump to new heights every 100 ms.
            eqTimer.Interval = TimeSpan.FromMilliseconds(100);
            eqTimer.Tick += EqTimer_Tick;
        }

        /// <summary>
        /// Runs on the UI thread, as DispatcherTimer ticks do, so the bars can be set directly.
        /// Each bar gets its own random height from 10 to 99, because Random.Next leaves out its
        /// upper bound. The values never come from the audio.
        /// </summary>
        private void EqTimer_Tick(object? sender, EventArgs e)
        {
            // The timer keeps ticking even when the device is not Playing, for instance after a
            // stream ends by itself. The bars then keep their last heights until a new play or
            // Stop.
            if (outputDevice != null && outputDevice.PlaybackState == PlaybackState.Playing)
            {
                EqBar1.Value = random.Next(10, 100);
                EqBar2.Value = random.Next(10, 100);
                EqBar3.Value = random.Next(10, 100);
                EqBar4.Value = random.Next(10, 100);
                EqBar5.Value = random.Next(10, 100);
            }
        }

        /// <summary>
        /// Fills the list box with a fixed station list. The order of the list is the order on
        /// screen, and nothing is loaded from disk or network here.
        /// </summary>
        private void LoadStations()
        {
            // Each entry pairs a display name with the stream URL that both play and record pass
            // to MediaFoundationReader. A URL that Media Foundation cannot open makes play or
            // record show the exception message instead.
            var stations = new List<RadioStation>
            {
                new RadioStation { Name = "Yourhitsradio", Url = "https://mediaserv74.live-streams.nl/proxy/streaming/stream" },
                new RadioStation { Name = "Musicbeatsz", Url = "https://mscp3.live-streams.nl/8120/musicbeatsz" },
                new RadioStation { Name = "Kermisplanet Radio", Url = "https://mediaserv74.live-streams.nl/proxy/streaming/stream" },
                new RadioStation { Name = "KermisFM", Url = "https://stream.kermisfm.nl/kermisfm.mp3" },
                new RadioStation { Name = "NPO Radio 1", Url = "https://icecast.omroep.nl/radio1-sb-mp3" },
                new RadioStation { Name = "NPO Radio 2", Url = "https://icecast.omroep.nl/radio2-bb-mp3" },
                new RadioStation { Name = "NPO 3FM", Url = "https://icecast.omroep.nl/3fm-bb-aac" },
                new RadioStation { Name = "NPO Radio 5", Url = "https://icecast.omroep.nl/radio5-bb-mp3" },
                new RadioStation { Name = "NPO Soul & Jazz", Url = "https://icecast.omroep.nl/radio6-bb-mp3" },
                new RadioStation { Name = "NPO SterrenNL", Url = "https://icecast.omroep.nl/radio2-sterrennl-mp3" },
                new RadioStation { Name = "Kiss FM Amsterdam", Url = "https://stream.kissfm.nl/kissfm" },
                new RadioStation { Name = "192 Radio", Url = "https://192radio.stream-server.nl/stream" },
                new RadioStation { Name = "Radio Uniek Rotterdam", Url = "https://stream.hosting078.nl:8044/stream" },
                new RadioStation { Name = "NH Radio", Url = "https://i2.cdn.jetstre.am:8000/sz=nhnieuws=NHRadio_mp3" },
                new RadioStation { Name = "1Achterhoek", Url = "https://stream.1achterhoek.nl/" },
                new RadioStation { Name = "Sunrise FM", Url = "https://radio.sfmstreaming.nl:8006/stream" },
                new RadioStation { Name = "Hitpower", Url = "https://mediacp.audiostreamen.nl:8318/stream" },
                new RadioStation { Name = "HollandHit FM", Url = "https://stream.hollandhit.dance/stream2" },
                new RadioStation { Name = "Hitradio Holland", Url = "https://panel.fm-streams.de:7004/live" },
                new RadioStation { Name = "Decibel Eurodance", Url = "https://playerservices.streamtheworld.com/api/livestream-redirect/DECIBELEURODANCE.mp3" },
                new RadioStation { Name = "Decibel Party", Url = "https://stream.decibel.nl/04.mp3" },
                new RadioStation { Name = "Radio Veronica Top 1000", Url = "https://stream.radioveronica.nl/web06_mp3" },
                new RadioStation { Name = "Veronica Non-Stop", Url = "https://stream.radioveronica.nl/dab02" },
                new RadioStation { Name = "Omroep Brabant", Url = "https://av.omroepbrabant.nl/icecast/omroepbrabant/mp3hq" },
                new RadioStation { Name = "Omroep Gelderland", Url = "https://d2od87akyl46nm.cloudfront.net/icecast/omroepgelderland/radiogelderland" },
                new RadioStation { Name = "Omroep West", Url = "https://d3jhv0ayn0z3fg.cloudfront.net/icecast/omroepwest/radio" },
                new RadioStation { Name = "RTV Rijnmond", Url = "https://d2e9xgjjdd9cr5.cloudfront.net/icecast/rijnmond/radio-mp3" },
                new RadioStation { Name = "RTV Utrecht", Url = "https://d18rwjdhpr8dcw.cloudfront.net/icecast/rtvutrecht/radiomutrecht-bb-mp3" },
                new RadioStation { Name = "Intense Radio", Url = "https://intenseradio.live-streams.nl:18000/live" },
                new RadioStation { Name = "NLROXX Radio", Url = "https://a13.asurahosting.com/listen/nlvoxx_radio/radio.mp3" },
                new RadioStation { Name = "Studio De Groene Knuppel", Url = "https://panel.mjsweb.nl:8096/studiodegroeneknuppel" },
                new RadioStation { Name = "Mixperfect Radio", Url = "https://mixperfectradio.nl:9443/stream" },
                new RadioStation { Name = "DZB DANCE RADIO", Url = "https://caster08.streampakket.com/proxy/xsrsnkdx/stream" },
                new RadioStation { Name = "Radio Achterhoek", Url = "https://stream.radioachterhoek.nl/" },
                new RadioStation { Name = "Radio Continu", Url = "https://stream.radiocontinu.nl/radiocontinu" },
                new RadioStation { Name = "Arrow Classic Rock", Url = "https://stream.gal.io/arrow" },
                new RadioStation { Name = "BNR Nieuwsradio", Url = "https://stream.bnr.nl/bnr_mp3_128_20" },
                new RadioStation { Name = "BNR Business Beats", Url = "https://28503.live.streamtheworld.com/BNR_BUSINESS_BEATS.mp3" },
                new RadioStation { Name = "Sky Radio", Url = "https://28933.live.streamtheworld.com/SKYRADIO.mp3" },
                new RadioStation { Name = "Sky Radio NonStop @ Work", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/SRGSTR24.mp3" },
                new RadioStation { Name = "Sky Radio 80's Hits", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/SRGSTR05.mp3" },
                new RadioStation { Name = "Sky Radio 90's Hits", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/SRGSTR05.mp3" },
                new RadioStation { Name = "Sky Radio Smooth Hits", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/SRGSTR15.mp3" },
                new RadioStation { Name = "Sky Christmas", Url = "https://22663.live.streamtheworld.com/SRGSTR08.mp3" },
                new RadioStation { Name = "100%NL", Url = "https://stream.100p.nl/100pctnl.mp3" },
                new RadioStation { Name = "100% NL Feest", Url = "http://stream.radiocorp.nl/web01_mp3" },
                new RadioStation { Name = "100% NL 70's 80's", Url = "http://stream.radiocorp.nl/web03_mp3" },
                new RadioStation { Name = "100 %NL 90's 00's", Url = "http://stream.radiocorp.nl/web04_mp3" },
                new RadioStation { Name = "100 %NL Non-stop", Url = "http://stream.radiocorp.nl/web02_mp3" },
                new RadioStation { Name = "100%NL Liefde", Url = "https://stream.100p.nl/web03_mp3" },
                new RadioStation { Name = "NL Nederpop", Url = "https://stream.100p.nl/web04_mp3" },
                new RadioStation { Name = "NL Non-Stop", Url = "https://stream.100p.nl/web02_mp3" },
                new RadioStation { Name = "Puur", Url = "https://stream.100p.nl/web06_mp3" },
                new RadioStation { Name = "Zomer", Url = "https://stream.100p.nl/web05_mp3" },
                new RadioStation { Name = "Radio 10", Url = "https://22663.live.streamtheworld.com/RADIO10.mp3" },
                new RadioStation { Name = "Radio 10 60 en 70s Hits", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR18.mp3" },
                new RadioStation { Name = "Radio 10 80's Hits", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR20.mp3" },
                new RadioStation { Name = "Radio 10 90's Hits", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR22.mp3" },
                new RadioStation { Name = "Radio 10 Love Songs", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR04.mp3" },
                new RadioStation { Name = "Radio 10 Disco Classics", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR23.mp3" },
                new RadioStation { Name = "Radio 10 Non-Stop", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR15.mp3" },
                new RadioStation { Name = "Radio 10 Top 4000", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR24.mp3" },
                new RadioStation { Name = "Qmusic", Url = "https://stream.qmusic.nl/qmusic/aac" },
                new RadioStation { Name = "Q Music Non-Stop", Url = "https://stream.qmusic.nl/nonstop/mp3" },
                new RadioStation { Name = "Q Music Top 40", Url = "https://stream.qmusic.nl/top40/mp3" },
                new RadioStation { Name = "Q Music Nederlandstalig", Url = "https://stream.qmusic.nl/nederlandstalig/mp3" },
                new RadioStation { Name = "Q Music 90's&00's", Url = "https://stream.qmusic.nl/90s-00s/mp3" },
                new RadioStation { Name = "Q Music Foute Uur", Url = "https://stream.qmusic.nl/fouteuur/mp3" },
                new RadioStation { Name = "Q Music Top1000/XMAS/Summer", Url = "https://stream.qmusic.nl/thema/mp3" },
                new RadioStation { Name = "Radio 538", Url = "https://25493.live.streamtheworld.com/RADIO538.mp3" },
                new RadioStation { Name = "538 Classics", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR08.mp3" },
                new RadioStation { Name = "538 Dance Department", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR01.mp3" },
                new RadioStation { Name = "538 Hitzone", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR11.mp3" },
                new RadioStation { Name = "538 Ibiza", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR19.mp3" },
                new RadioStation { Name = "538 Non Stop", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR09.mp3" },
                new RadioStation { Name = "538 Party", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR16.mp3" },
                new RadioStation { Name = "538 Top 50", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TOP50.mp3" },
                new RadioStation { Name = "538 90's", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR21.mp3" },
                new RadioStation { Name = "538 Zomer", Url = "http://playerservices.streamtheworld.com/api/livestream-redirect/TLPSTR06.mp3" },
                new RadioStation { Name = "SLAM!", Url = "https://stream.slam.nl/slam_mp3" },
                new RadioStation { Name = "Slam! NonStop", Url = "https://stream.slam.nl/web10_mp3" },
                new RadioStation { Name = "Slam! Juize", Url = "https://stream.slam.nl/web09_mp3" },
                new RadioStation { Name = "SLAM! MixMarathon", Url = "https://stream.slam.nl/web13_mp3" },
                new RadioStation { Name = "Slam! The Boom Room", Url = "https://stream.slam.nl/web12_mp3" },
                new RadioStation { Name = "Slam! WKNDMX", Url = "https://stream.slam.nl/web11_mp3" },
                new RadioStation { Name = "KINK", Url = "https://playerservices.streamtheworld.com/pls/KINK.pls" },
                new RadioStation { Name = "Pinguin Radio", Url = "https://streams.pinguinradio.com/PinguinRadio320.mp3" },
                new RadioStation { Name = "Radio Veronica", Url = "https://playerservices.streamtheworld.com/api/livestream-redirect/VERONICA.mp3" },
                new RadioStation { Name = "Radio Decibel", Url = "https://22183.live.streamtheworld.com/RADIODECIBEL_SC" },
                new RadioStation { Name = "Sublime FM", Url = "https://28983.live.streamtheworld.com/SUBLIME.mp3" },
                new RadioStation { Name = "Radio Konmakandra", Url = "https://mediaserv30.live-streams.nl:18020/stream" },
                new RadioStation { Name = "PokoeFM", Url = "https://sonic.magicdragon.nl:7011/stream/1/" },
                new RadioStation { Name = "Candlelight Radio", Url = "https://29023.live.streamtheworld.com/CANDLELIGHT.mp3" },
                new RadioStation { Name = "Olympia Radio", Url = "https://streams.olympia-radio.nl/olympia" },
                new RadioStation { Name = "4EVER49 Radio", Url = "https://playerservices.streamtheworld.com/api/livestream-redirect/4EVER49.mp3" },
                new RadioStation { Name = "NPO FunX", Url = "https://icecast.omroep.nl/funx-bb-mp3" },
                new RadioStation { Name = "FunX Den Haag", Url = "https://icecast.omroep.nl/funx-denhaag-bb-mp3" },
                new RadioStation { Name = "FunX Hip Hop", Url = "https://icecast.omroep.nl:80/funx-hiphopfb-bb-mp3" },
                new RadioStation { Name = "Afrikana Radio – Afrohouse Club Session", Url = "https://radio.afrikanabestsounds.com/listen/live_night/radio.mp3" },
                new RadioStation { Name = "Studio Brussel", Url = "https://icecast.vrtcdn.be/stubru-high.mp3" },
                new RadioStation { Name = "Radio 1", Url = "https://icecast.vrtcdn.be/radio1-high.mp3" },
                new RadioStation { Name = "Radio 2", Url = "https://icecast.vrtcdn.be/radio2-high.mp3" },
                new RadioStation { Name = "MNM", Url = "https://icecast.vrtcdn.be/mnm-high.mp3" },
                new RadioStation { Name = "Klara", Url = "https://icecast.vrtcdn.be/klara-high.mp3" },
                new RadioStation { Name = "JOE", Url = "https://icecast-qmusicbe-cdp.triple-it.nl/joe.mp3" },
                new RadioStation { Name = "JOE 80s & 90s", Url = "https://icecast-qmusicbe-cdp.triple-it.nl/joe_80s_90s.aac" },
                new RadioStation { Name = "Joe Gold", Url = "https://icecast-qmusicbe-cdp.triple-it.nl/joe-gold.aac" },
                new RadioStation { Name = "Radio 700", Url = "https://stream.radio700.eu/radio700-live/mp3-192" },
                new RadioStation { Name = "ZOE.radio", Url = "https://stream.zoe.radio/mp3" },
                new RadioStation { Name = "De Deejays Draaien Door", Url = "https://server6.radio-streams.net:8042/stream" },
                new RadioStation { Name = "Impulsion Radio", Url = "https://ecmanager6.pro-fhi.net:2010/stream" },
                new RadioStation { Name = "GLOR!A", Url = "https://stream.gloriaradio.be/" },
                new RadioStation { Name = "XBeat", Url = "https://radio.xbeat.org/stream" },
                new RadioStation { Name = "FG Xtra", Url = "https://stream.rcs.revma.com/5wesqhfap98uv" },
                new RadioStation { Name = "De Geluidsfabriek", Url = "https://s5.radio.co/s4674a3b1c/listen" },
                new RadioStation { Name = "Radio Ratathorik", Url = "https://s2.radio.co/seba3572ed/listen" },
                new RadioStation { Name = "Radio Kadans", Url = "https://quincy.torontocast.com:1595/stream" },
                new RadioStation { Name = "De Goeie Ouwe Tijd", Url = "https://s5.myradiostream.com:44962/listen.mp3" },
                new RadioStation { Name = "LN Radio Métal", Url = "https://stream.rcs.revma.com/th89pet3pzzuv" },
                new RadioStation { Name = "The Funky Channel", Url = "https://cast3.asurahosting.com/proxy/breakou1/stream" },
                new RadioStation { Name = "'t Is Vloms", Url = "https://c38.radioboss.fm/stream/246" },
                new RadioStation { Name = "Tomorrowland - One World Radio", Url = "https://playerservices.streamtheworld.com/api/livestream-redirect/OWR_INTERNATIONAL_ADP.aac" },
                new RadioStation { Name = "TO DANCE STATION", Url = "https://stream.laut.fm/todancestation" },
                new RadioStation { Name = "Dendria Plus", Url = "https://solid33.streamupsolutions.com/proxy/ahtawztd/stream" },
                new RadioStation { Name = "QMusic Belgium", Url = "https://audio-streaming.qmusic.be/qmusic.mp3" },
                new RadioStation { Name = "Q-Foute Radio", Url = "https://audio-streaming.qmusic.be/q-foute-radio.mp3" },
                new RadioStation { Name = "Radio K.W.", Url = "https://stream.lokalradio.nrw/444zckf" },
                new RadioStation { Name = "hr3", Url = "https://f121.rndfnk.com/ard/hr/hr3/live/mp3/128/stream.mp3" },
                new RadioStation { Name = "R.SH", Url = "https://streams.rsh.de/rsh-live/mp3-192/radiode/" },
                new RadioStation { Name = "TranceBase.FM", Url = "https://mp3.stream.tb-group.fm/trb.mp3" },
                new RadioStation { Name = "HOUSEBOMB-FN", Url = "https://housebomb-fn.stream.laut.fm/housebomb-fn" },
                new RadioStation { Name = "ENERGY Hamburg", Url = "https://frontend.streamonkey.net/energy-hamburg" },
                new RadioStation { Name = "Schwany3 Echte Volksmusik", Url = "https://volksmusik.spcast.eu/stream" },
                new RadioStation { Name = "Kinderradio", Url = "https://stream.laut.fm/kinderradio" },
                new RadioStation { Name = "Schlager Radio", Url = "https://b2.stream19.radiohost.de/b2-schlagerradio-national_aac-64" },
                new RadioStation { Name = "Matze", Url = "https://stream.laut.fm/matze" },
                new RadioStation { Name = "Radio Arabella 70er", Url = "https://live.stream.radioarabella.de/radioarabella-70er" },
                new RadioStation { Name = "Radio WMW - Dein 90er Radio", Url = "https://stream.lokalradio.nrw/4459xgy" },
                new RadioStation { Name = "blasmusikradio", Url = "https://stream.laut.fm/blasmusikradio" },
                new RadioStation { Name = "Schwany 5 Oberkrain", Url = "https://oberkrain.spcast.eu/stream" },
                new RadioStation { Name = "ROCK", Url = "https://tuner.m1.fm/rock.mp3" },
                new RadioStation { Name = "bluesrockcafe", Url = "https://stream.laut.fm/bluesrockcafe" },
                new RadioStation { Name = "radio SAW", Url = "https://stream.radiosaw.de/saw/mp3-192/radiode/" },
                new RadioStation { Name = "WDR 2 - Ruhrgebiet", Url = "https://wdr-wdr2-ruhrgebiet.icecastssl.wdr.de/wdr/wdr2/ruhrgebiet/mp3/128/stream.mp3" },
                new RadioStation { Name = "WDR 3", Url = "https://wdr-wdr3-live.icecastssl.wdr.de/wdr/wdr3/live/mp3/128/stream.mp3" },
                new RadioStation { Name = "TechnoBase.FM", Url = "https://aach.stream.tb-group.fm/tb-high.aac" },
                new RadioStation { Name = "PARTYSCHLAGER", Url = "https://pool.radiopaloma.de/RP-Partyschlager_rde.mp3" },
                new RadioStation { Name = "Radio Fantasy", Url = "https://frontend.streamonkey.net/fantasy-934/stream/mp3" },
                new RadioStation { Name = "SWR1 Rheinland-Pfalz", Url = "https://dispatcher.rndfnk.com/swr/swr1/rp/aac/96/stream.aac" },
                new RadioStation { Name = "SWR4 Mainz", Url = "https://dispatcher.rndfnk.com/swr/swr4/rp/aac/96/stream.aac" },
                new RadioStation { Name = "CHILLOUT ANTENNE", Url = "https://stream.chillout.de/chillout/stream/mp3" },
                new RadioStation { Name = "80s80s", Url = "https://streams.80s80s.de/web/mp3-192/radiode/" },
                new RadioStation { Name = "bigFM RnB", Url = "https://stream.bigfm.de/rnb/mp3-128/radiode" },
                new RadioStation { Name = "ANTENNE BAYERN - Après-Ski Hits", Url = "https://stream.antenne.de/apres-ski/stream/mp3" },
                new RadioStation { Name = "RADIO HAMBURG Live", Url = "https://stream.radiohamburg.de/live/mp3-192/radiode" },
                new RadioStation { Name = "R.SA - Live", Url = "https://streams.rsa-sachsen.de/rsa-live/mp3-128/radiode/" },
                new RadioStation { Name = "Radio Schwarze Welle", Url = "https://sc.schwarze-welle.de:7500/;stream.nsv" },
                new RadioStation { Name = "Antenne Schlager", Url = "https://stream.antenne-schlager.de/schlager-live/mp3-192/radiode/" },
                new RadioStation { Name = "BERLINER RUNDFUNK 91.4", Url = "https://stream.berliner-rundfunk.de/brf/mp3-128/radiode/" },
                new RadioStation { Name = "NDR 1 Niedersachsen - Region Oldenburg", Url = "https://icecast.ndr.de/ndr/ndr1niedersachsen/oldenburg/mp3/128/stream.mp3" },
                new RadioStation { Name = "BAYERN 1", Url = "https://f111.rndfnk.com/ard/br/br1/obb/mp3/128/stream.mp3" },
                new RadioStation { Name = "RT1 IN THE MIX", Url = "https://frontend.streamonkey.net/rt1-ch19/stream/mp3" },
                new RadioStation { Name = "100% Helene Fischer - von SchlagerPlanet", Url = "https://streams.schlagerplanetradio.com/hf/mp3-192/radiode/" },
                new RadioStation { Name = "NDR 90,3", Url = "https://icecast.ndr.de/ndr/ndr903/hamburg/mp3/128/stream.mp3" },
                new RadioStation { Name = "SWR3", Url = "https://dispatcher.rndfnk.com/swr/swr3/live/aac/96/stream.aac" },
                new RadioStation { Name = "Radio Paloma - 100% Deutscher Schlager", Url = "https://stream.silvacast.com/RPLive/mp3-128/radio_de/" },
                new RadioStation { Name = "ANTENNE BAYERN", Url = "https://stream.antenne.de/antenne/stream/mp3" },
                new RadioStation { Name = "Schwany 4 Blasmusik", Url = "https://blasmusik.spcast.eu/stream" },
                new RadioStation { Name = "ffn", Url = "https://stream.ffn.de/ffn/mp3-192/" },
                new RadioStation { Name = "Radio Bollerwagen", Url = "https://stream.ffn.de/radiobollerwagen/mp3-192" },
                new RadioStation { Name = "FFH Eurodance", Url = "https://streams.ffh.de/ffhchannels/mp3/hqeurodance.mp3" },
                new RadioStation { Name = "HouseTime.FM", Url = "https://listener1.mp3.tb-group.fm/ht.mp3" },
                new RadioStation { Name = "80ER", Url = "https://tuner.m1.fm/80er.mp3" },
                new RadioStation { Name = "I LOVE HARDSTYLE", Url = "https://streams.ilovemusic.de/iloveradio21.mp3" },
                new RadioStation { Name = "Absolut relax", Url = "https://absolut-relax.live-sm.absolutradio.de/absolut-relax" },
                new RadioStation { Name = "Absolut Bella", Url = "https://absolut-bella.live-sm.absolutradio.de/absolut-bella" },
                new RadioStation { Name = "Beats Radio", Url = "https://stream.klassikradio.de/beats-national/aac-128/radiode" },
                new RadioStation { Name = "Klassik Radio", Url = "https://klassikr.streamabc.net/klr-krdnational-aac-128-3888428" },
                new RadioStation { Name = "bigFM", Url = "https://stream.bigfm.de/deutschland/mp3-128/radiode" },
                new RadioStation { Name = "AIDAradio", Url = "https://frontend.streamonkey.net/aidaradio-meergefuehl" },
                new RadioStation { Name = "Kabarett", Url = "https://stream.laut.fm/kabarett" },
                new RadioStation { Name = "NORA Oldies 60er & 70er", Url = "https://streams.norawebstreams.de/nora-oldies/mp3-128/radiode/" },
                new RadioStation { Name = "90s90s 90s00s", Url = "https://streams.90s90s.de/90s00s/mp3-192/" },
                new RadioStation { Name = "90s90s Hiphop & Rap", Url = "https://streams.90s90s.de/hiphop/mp3-192/radiode/" },
                new RadioStation { Name = "TOP OF THE CHARTS", Url = "https://tuner.m1.fm/charts.mp3" },
                new RadioStation { Name = "ffn Gold", Url = "https://stream.ffn.de/ffn-gold.mp3" },
                new RadioStation { Name = "1LIVE", Url = "https://wdr-1live-live.icecastssl.wdr.de/wdr/1live/live/mp3/128/stream.mp3" },
                new RadioStation { Name = "NDR Schlager", Url = "https://icecast.ndr.de/ndr/ndrschlager/live/mp3/128/stream.mp3" },
                new RadioStation { Name = "90s90s Soul & RnB", Url = "https://streams.90s90s.de/rnb/mp3-192/radiode/" },
                new RadioStation { Name = "90ER", Url = "https://tuner.m1.fm/90er.mp3" },
                new RadioStation { Name = "WDR 2", Url = "https://wdrhf.akamaized.net/hls/live/2027966/wdr2rheinland/192/seglist.m3u8" },
                new RadioStation { Name = "NDR 1 Welle Nord - Region Flensburg", Url = "https://icecast.ndr.de/ndr/ndr1wellenord/flensburg/mp3/128/stream.mp3" },
                new RadioStation { Name = "WDR 4 Rheinland", Url = "https://icecast.wdr.de/wdr/wdr4/rheinland/mp3/128/stream.mp3" },
                new RadioStation { Name = "WDR 5", Url = "https://wdr-wdr5-live.icecastssl.wdr.de/wdr/wdr5/live/mp3/128/stream.mp3" },
                new RadioStation { Name = "WDR Event", Url = "https://wdr-wdr-event.icecastssl.wdr.de/wdr/wdr/event/mp3/128/stream.mp3" },
                new RadioStation { Name = "Deutschlandfunk", Url = "https://st01.sslstream.dlf.de/dlf/01/mid/aac/stream.aac" },
                new RadioStation { Name = "hillbilly-cat", Url = "https://stream.laut.fm/hillbilly-cat" },
                new RadioStation { Name = "ANTENNE NRW", Url = "https://stream.antenne.nrw/antenne-nrw/stream/mp3" },
                new RadioStation { Name = "NDR 1 Niedersachsen - Region Hannover", Url = "https://icecast.ndr.de/ndr/ndr1niedersachsen/hannover/mp3/128/stream.mp3" },
                new RadioStation { Name = "Antenne Niedersachsen", Url = "https://stream.antenne.com/antenne-nds/mp3-192/radiode/" },
                new RadioStation { Name = "CARAVAN.fm", Url = "https://stream.radiohamburg.de/caravanfm/mp3-192/radiode" },
                new RadioStation { Name = "NDR 2", Url = "https://icecast.ndr.de/ndr/ndr2/niedersachsen/mp3/128/stream.mp3" },
                new RadioStation { Name = "SUNSHINE LIVE - Techno", Url = "https://stream.sunshine-live.de/techno/mp3-192/radio.de" },
                new RadioStation { Name = "Absolut HOT", Url = "https://absolut-hot.live-sm.absolutradio.de/absolut-hot" },
                new RadioStation { Name = "MDR Aktuell", Url = "https://mdr-284340-0.sslcast.mdr.de/mdr/284340/0/mp3/high/stream.mp3" },
                new RadioStation { Name = "MDR KLASSIK", Url = "https://mdr-284350-0.sslcast.mdr.de/mdr/284350/0/mp3/high/stream.mp3" },
                new RadioStation { Name = "France Info", Url = "https://icecast.radiofrance.fr/franceinfo-midfi.mp3" },
                new RadioStation { Name = "Canal FM", Url = "https://ice01.canalfm.ovh/canalfm.aac" },
                new RadioStation { Name = "Public Radio", Url = "https://listen.radioking.com/radio/868326/stream/938291" },
                new RadioStation { Name = "SURF RADIO HITS", Url = "https://manager5.streamradio.fr:1635/stream" },
                new RadioStation { Name = "FIP", Url = "https://stream.radiofrance.fr/fip/fip_hifi.m3u8" },
                new RadioStation { Name = "Fip : Cultes", Url = "https://stream.radiofrance.fr/fipcultes/fipcultes_hifi.m3u8" },
                new RadioStation { Name = "Fip : Rock", Url = "https://stream.radiofrance.fr/fiprock/fiprock_hifi.m3u8" },
                new RadioStation { Name = "RMA Antilles", Url = "https://radio3.pro-fhi.net/flux-pzjdzjjq/stream" },
                new RadioStation { Name = "Algorythme UK Garage", Url = "https://radio9.pro-fhi.net/flux-tybvgnpo/stream" },
                new RadioStation { Name = "FunkaGroove", Url = "https://radio12.pro-fhi.net/live/Funkagroove" },
                new RadioStation { Name = "NRJ Fiesta", Url = "https://streaming.nrjaudio.fm/ousgwhm4z85f" },
                new RadioStation { Name = "NRJ Party Hits", Url = "https://streaming.nrjaudio.fm/oumvqt8fnozc" },
                new RadioStation { Name = "Nostalgie Jazz", Url = "https://streaming.nrjaudio.fm/ouo6uw7nfibk" },
                new RadioStation { Name = "Cherie FM", Url = "https://streaming.nrjaudio.fm/ouuku85n3nje" },
                new RadioStation { Name = "FG Chic", Url = "https://stream.rcs.revma.com/cgvrymb6p98uv" },
                new RadioStation { Name = "Best of Slow", Url = "https://streaming.brol.tech/rtfmlounge" },
                new RadioStation { Name = "Allzic Latino", Url = "https://allzic39.ice.infomaniak.ch/allzic39.mp3" },
                new RadioStation { Name = "Caboradio", Url = "https://listen.radioking.com/radio/281506/stream/327253" },
                new RadioStation { Name = "Latcho Flamenco", Url = "https://listen.radioking.com/radio/109486/stream/148513" },
                new RadioStation { Name = "Radio Bonheur", Url = "https://radiobonheur.ice.infomaniak.ch/radiobonheur-128-1.mp3" },
                new RadioStation { Name = "Radio Romance FM", Url = "https://tonyvendas.top:8506/stream" },
                new RadioStation { Name = "NRJ Kizomba", Url = "https://streaming.nrjaudio.fm/ou8v8dgk7oiu" },
                new RadioStation { Name = "Nostalgie - Les Plus Grands Slows", Url = "https://streaming.nrjaudio.fm/ouq5ucyoeo8p" },
                new RadioStation { Name = "Générations RAP-FR Gold", Url = "https://gene-wr06.ice.infomaniak.ch/gene-wr06.mp3" },
                new RadioStation { Name = "La Grosse Radio Reggae", Url = "https://hd.lagrosseradio.info/lagrosseradio-reggae-192.mp3" },
                new RadioStation { Name = "King Dub Radio", Url = "https://stream.laut.fm/king-dub-radio" },
                new RadioStation { Name = "RADIO DANCE 90s", Url = "https://radiodance.streamingmedia.it/audio.aac" }
            };
            // The list becomes the bound source, so the items are not edited through Items.
            // SearchBox_TextChanged filters the view over this list instead of changing the list.
            StationListBox.ItemsSource = stations;
            // Shows each station by its Name rather than by the class name that ToString would
            // give.
            StationListBox.DisplayMemberPath = "Name";
        }

        /// <summary>
        /// Toggles recording with one button, keyed on isOpnameActief. When idle, it starts
        /// recording the selected station. While recording, it clears the flag, and the worker loop
        /// then ends on its next check. The button's text is the only visible sign of the state.
        /// </summary>
        private void BtnRecord_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // Nothing happens unless the event comes from a Button, since the label is changed
            // through it.
            if (btn == null) return;

            if (!isOpnameActief)
            {
                // The station selected at this moment is recorded, which need not be the one
                // playing. With no selection the click does nothing and the state stays idle.
                var selected = StationListBox.SelectedItem as RadioStation;
                if (selected != null)
                {
                    // The flag is set before the worker starts, so the loop condition in
                    // StartRecording is already true on its first check.
                    isOpnameActief = true;
                    btn.Content = "● BEZIG...";
                    // Recordings go to a subfolder of the user's Music folder, which is created on
                    // the first recording.
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "Internetradioluisteren 3.0 Recordings");
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                    // The file name carries the start time as year, month, day, then hour, minute
                    // and second on a 24-hour clock. Task.Run keeps the blocking network reads and
                    // the encoding off the UI thread. The task is not awaited, so StartRecording
                    // catches its own exceptions.
                    Task.Run(() => StartRecording(selected.Url, Path.Combine(folder, $"Opname_{DateTime.Now:yyyyMMdd_HHmmss}.mp3")));
                    // The message box is modal but blocks only the UI thread; the recording is
                    // already running on its worker.
                    MessageBox.Show("Opname gestart.");
                }
            }
            else
            {
                // Stopping only clears the flag. The worker sees it after its current Read
                // returns, then leaves the loop, and the using blocks close the MP3 file. The file
                // may therefore still be finishing when this message shows.
                isOpnameActief = false;
                btn.Content = "●";
                MessageBox.Show("Opname gestopt.");
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It opens its own reader on url, apart from playback, and
        /// encodes the decoded audio to MP3 at 128 kbps until the flag clears, the stream ends or
        /// an error occurs. In each of these cases the recording ends with the flag false and the
        /// button reset.
        /// </summary>
        private void StartRecording(string url, string outputPath)
        {
            try
            {
                // Opening the URL blocks this worker until the stream connects. A failure here
                // lands in the catch, which resets the button and shows the message.
                using (var reader = new MediaFoundationReader(url))
                using (var writer = new LameMP3FileWriter(outputPath, reader.WaveFormat, 128))
                {
                    // The buffer holds one second of decoded audio. For 44,100 Hz 16-bit stereo,
                    // AverageBytesPerSecond is 44,100 × 2 × 2 = 176,400 bytes. The flag is checked
                    // only between reads, so a stop takes effect after about one such read.
                    byte[] buffer = new byte[reader.WaveFormat.AverageBytesPerSecond];
                    while (isOpnameActief)
                    {
                        // Read can return fewer bytes than were asked for.
                        int read = reader.Read(buffer, 0, buffer.Length);
                        // A read of zero means the stream has ended, which ends the recording as a
                        // stop would. Leaving the loop lets both using blocks dispose the writer and
                        // reader, which closes the MP3 file.
                        if (read == 0)
                        {
                            // Invoke waits for the UI thread, so the button is reset before the
                            // writer and reader are disposed.
                            Dispatcher.Invoke(() => { isOpnameActief = false; BtnRecord.Content = "●"; });
                            break;
                        }
                        // Only the bytes actually read are written, so a short read adds no stale
                        // data left over from the previous pass.
                        writer.Write(buffer, 0, read);
                    }
                }
            }
            catch (Exception ex)
            {
                // This method runs on a thread-pool thread, so the button and the message box have
                // to be reached on the UI thread through the Dispatcher. A failed recording is over.
                Dispatcher.Invoke(() =>
                {
                    isOpnameActief = false;
                    BtnRecord.Content = "●";
                    // Only ex.Message is shown. If the writer had already created the file, what
                    // was written stays in the folder.
                    MessageBox.Show(ex.Message);
                });
            }
        }

        /// <summary>
        /// Switches playback to the selected station. The old device and reader are released, and a
        /// new WaveOutEvent is built over a MediaFoundationReader for the URL. The label and the
        /// bars are updated only if that succeeds. With no selection nothing changes, and the
        /// current station keeps playing.
        /// </summary>
        private void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (StationListBox.SelectedItem is RadioStation selectedStation)
            {
                // Releasing first means only one stream plays at a time. Choosing the station that
                // is already playing restarts its stream.
                StopAudio();
                // The device is created before the try, so the stop path in the catch finds it and
                // disposes it if opening the stream fails.
                outputDevice = new WaveOutEvent();
                try
                {
                    // The network stream opens here, on the UI thread, before anything plays. If
                    // the constructor throws, audioReader stays null from StopAudio.
                    audioReader = new MediaFoundationReader(selectedStation.Url);
                    // Init ties the device to the reader. From Play on, the device pulls decoded
                    // audio from the reader.
                    outputDevice.Init(audioReader);
                    // The new device starts at the slider's current volume.
                    outputDevice.Volume = (float)VolumeSlider.Value;
                    outputDevice.Play();
                }
                catch (Exception ex)
                {
                    // A station that is offline, unreachable or in an unsupported format leaves
                    // nothing playing: the window returns to its stopped state and shows why.
                    BtnStop_Click(sender, e);
                    // The message is shown after the stop, so the label already reads as stopped
                    // behind it.
                    MessageBox.Show(ex.Message);
                    // Returning skips the label and the timer, which would otherwise show a
                    // station that is not playing.
                    return;
                }
                TxtNowPlaying.Text = selectedStation.Name;
                // The timer starts only after Play succeeds, and the tick handler still checks the
                // device state each time.
                eqTimer.Start();
            }
        }

        /// <summary>
        /// Releases the playback pair and sets both fields to null, so a second call does nothing.
        /// The device is stopped and disposed before the reader, so nothing is pulling from the
        /// reader when it is released. A running recording is not touched.
        /// </summary>
        private void StopAudio()
        {
            if (outputDevice != null)
            {
                outputDevice.Stop();
                outputDevice.Dispose();
                outputDevice = null;
            }
            if (audioReader != null)
            {
                audioReader.Dispose();
                audioReader = null;
            }
        }

        /// <summary>
        /// Also called from the catch in BtnPlay_Click; neither argument is read. It stops playback
        /// only, so a running recording goes on.
        /// </summary>
        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            StopAudio();
            // With the timer stopped, the bars keep their last heights.
            eqTimer.Stop();
            TxtNowPlaying.Text = "GEEN ZENDER GESELECTEERD";
        }

        /// <summary>
        /// Applies the slider to the device while one exists. Otherwise the value just stays on the
        /// slider until BtnPlay_Click reads it for the next device.
        /// </summary>
        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (outputDevice != null) outputDevice.Volume = (float)e.NewValue;
        }

        /// <summary>
        /// Each keystroke replaces the view's filter, which tests every station again against the
        /// current text. Matching is a case-insensitive substring test, so typing npo keeps NPO
        /// Radio 1 and NPO FunX. The cast relies on every item being a RadioStation, which
        /// LoadStations ensures.
        /// </summary>
        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The list's view is filtered, so the bound list itself stays unchanged. An empty box
            // matches every station.
            StationListBox.Items.Filter = item => ((RadioStation)item).Name.Contains(SearchBox.Text, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Double-clicking plays the selected station. The event args are passed as null because
        /// BtnPlay_Click, and the BtnStop_Click it may call, never read them.
        /// </summary>
        private void StationListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BtnPlay_Click(sender, null!);
        }

        /// <summary>
        /// One list entry: the name that is shown and searched, and the URL passed to the readers
        /// for play and record.
        /// </summary>
        public class RadioStation
        {
            /// <summary>
            /// The default keeps Name non-null, so the search filter's Contains call always has a
            /// string to test.
            /// </summary>
            public string Name { get; set; } = "Onbekend";
            public string Url { get; set; } = "";
        }
    }
}
