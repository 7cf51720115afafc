// The ten-band equalizer of a player: ten parametric-equalizer effects on the playing stream,
// one octave wide, centred from 31 Hz to 16 kHz.

namespace App {

public class EffectChain {
    const int FxParamEq = 7;
    const float Bandwidth = 12f;
    static readonly float[] sCenters = { 31f, 62f, 125f, 250f, 500f, 1000f, 2000f, 4000f, 8000f, 16000f };

    uint mHandle;
    uint[] mEffects = new uint[10];

    // This function puts the ten equalizer effects on the stream, once per stream.
    public void Attach (uint handle) {
        if (handle == 0 || handle == mHandle) {
            return;
        }
        mHandle = handle;
        for (int n = 0; n < mEffects.Length; n++) {
            mEffects [n] = NativeAudio.SetFX (handle, FxParamEq, n);
        }
    }

    // This function gives the band its gain in dB.
    public void SetBand (int band, int gain) {
        if (mHandle == 0) {
            return;
        }
        NativeAudio.SetFXParameters (mEffects [band], sCenters [band], Bandwidth, gain);
    }
}

}
