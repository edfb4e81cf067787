using System.Media;

namespace GalsaRel.Utils.Winform
{
    public class Media
    {
        //plays a .wav file without waiting for it to end
        public void PlayWavFile(string file)
        {
            // the constructor does not read the file; Load below does
            SoundPlayer player = new SoundPlayer(file);
            //a missing or broken file fails here, with the caller
            player.Load();
            player.Play();
        }
    }
}
