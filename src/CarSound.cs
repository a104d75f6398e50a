/*
 * Builds and drives the audio of a car. init must be called before use; it removes the component
 * in the Garage level. init adds AudioSources for turbo, skid, jumps and crashes. Cars whose
 * player isPlayer also get looping engine layers plus wind and water loops. Every source on the
 * object is then set to full 3D with no doppler. FixedUpdate sets the volumes and pitches from the
 * car's speed factor each step. Turbo, explode, jump, Skid and collisions trigger one-shot or skid
 * sounds.
 */
using UnityEngine;
public class CarSound : MonoBehaviour
{
    Game g;
    mgCar car;
    public AudioClip[] engineReg;
    /// <summary>
    /// One looping source per engineReg clip; FixedUpdate reads entries 0 to 2, so at least three
    /// clips are needed.
    /// </summary>
    AudioSource[] engineRegSrc;
    public AudioClip windClip;
    public AudioClip waterClip;
    public AudioClip crashSnd1, crashSnd2, crashSnd3, crashSnd4, crashSnd5, crashSnd6, crashSnd7, crashSnd8, crashSnd9;
    public AudioClip jumpSound;
    public AudioClip skidSound_Street;
    public AudioClip skidSound_Dirt;
    public AudioClip skidSound_Snow;
    public AudioClip snd_Explode, snd_Turbo, snd_TurboOff;
    AudioSource sndTurbo;
    AudioSource TankAudio;
    AudioSource windAudio, waterAudio, skidAudio, carAudioJump, carAudio, carAudio2, carAudio3;
    int crashesStarted = 0;
    float carMaxSpeed = 55f;
    float crashTime = 0.2f;
    int oneShotLimit = 6;
    float idleFadeStartSpeed = 3f;
    float idleFadeStopSpeed = 10f;
    float idleFadeSpeedDiff = 7f;
    float speedFadeStartSpeed = 0f;
    float speedFadeStopSpeed = 8f;
    float speedFadeSpeedDiff = 8f;
    int topGear = 6;
    float idlePitch = 1f;
    float startPitch = 0.85f;
    float lowPitch = 1.17f;
    float medPitch = 1.25f;
    float highPitchFirst = 1.65f;
    float highPitchSecond = 1.76f;
    float highPitchThird = 1.8f;
    float highPitchFourth = 1.86f;
    float shiftPitch = 1.44f;
    public float jumpVol = 1f;
    public float skidVol = 1f;
    public float engineVol = .5f;
    public float windVolume = .2f;
    bool soundsSet = false;
    float inputFactor = 0;
    int gear = 0;
    float prevPitchFactor;
    float carSpeed = 0;
    float curSpeedFactor = 0;
    /// <summary>
    /// Remembers the clip type in use so that the skid clip is only swapped when the ground
    /// changes.
    /// </summary>
    string curGroundType = "";
    int cFrame;
    public void init()
    {
        if (Application.loadedLevelName == "Garage")
        {
            Destroy(this);
            return;
        }
        g = FindObjectOfType<Game>();
        car = GetComponent<mgCar>();
        sndTurbo = gameObject.AddComponent<AudioSource>();
        // skid
        skidAudio = gameObject.AddComponent<AudioSource>();
        skidAudio.loop = true;
        skidAudio.volume = 0f;
        skidAudio.Play();
        skidAudio = gameObject.AddComponent<AudioSource>();
        skidAudio.loop = true;
        // Picks the skid clip for the level's ground type and starts it silent.
        setSkidAudio(g.groundType);
        // reg
        if (car.player.isPlayer)
        {
            engineRegSrc = new AudioSource[engineReg.Length];
            int i = 0;
            foreach (AudioClip acl in engineReg)
            {
                AudioSource asrc = gameObject.AddComponent<AudioSource>();
                asrc.loop = true;
                asrc.clip = acl;
                asrc.volume = 0f;
                asrc.Play();
                engineRegSrc[i] = asrc;
                i++;
            }
        }
        // Common Sound Setup:
        if (car.player.isPlayer)
        {
            if (windClip)
            {
                windAudio = gameObject.AddComponent<AudioSource>();
                windAudio.loop = true;
                windAudio.clip = windClip;
                windAudio.volume = windVolume;
                windAudio.Play();
            }
            if (waterClip)
            {
                waterAudio = gameObject.AddComponent<AudioSource>();
                waterAudio.loop = true;
                waterAudio.clip = waterClip;
                waterAudio.volume = 1f * g.sfxVol;
                waterAudio.Play();
            }
        }
        carAudioJump = gameObject.AddComponent<AudioSource>();
        carAudio = gameObject.AddComponent<AudioSource>();
        carAudio2 = gameObject.AddComponent<AudioSource>();
        carAudio3 = gameObject.AddComponent<AudioSource>();
        // With the defaults the ranges are 10 - 3 = 7 and 8 - 0 = 8.
        idleFadeSpeedDiff = idleFadeStopSpeed - idleFadeStartSpeed;
        speedFadeSpeedDiff = speedFadeStopSpeed - speedFadeStartSpeed;
        // This covers every AudioSource on the GameObject, not only the ones added above.
        foreach (AudioSource aSrc in gameObject.GetComponents<AudioSource>())
        {
            aSrc.dopplerLevel = 0f;
            aSrc.spatialBlend = 1f;
        }
    }
    public void explode()
    {
        if (snd_Explode != null)
        {
            // Stopping first cuts off any crash sound playing on the same source.
            carAudio.Stop();
            carAudio.PlayOneShot(snd_Explode, g.sfxVol);
        }
    }
    public void startTurbo()
    {
        sndTurbo.Stop();
        sndTurbo.PlayOneShot(snd_Turbo, g.sfxVol);
    }
    public void stopTurbo()
    {
        sndTurbo.Stop();
        sndTurbo.PlayOneShot(snd_TurboOff, g.sfxVol);
    }
    /// <summary>
    /// An unlisted ground type keeps the current clip, but the volume is still reset and the clip
    /// restarted.
    /// </summary>
    void setSkidAudio(string groundType)
    {
        curGroundType = groundType;
        switch (groundType)
        {
            case "street":
                skidAudio.clip = skidSound_Street;
                break;
            case "dirt":
                skidAudio.clip = skidSound_Dirt;
                break;
            case "Mud":
                skidAudio.clip = skidSound_Dirt;
                break;
            case "snow":
                skidAudio.clip = skidSound_Snow;
                break;
        }
        // Each clip change restarts the loop silent; Skid raises the volume again.
        skidAudio.volume = 0f;
        skidAudio.Play();
    }
    void FixedUpdate()
    {
        // carAudio is only created by init, so nothing runs before init.
        if (!carAudio)
        {
            return;
        }
        carSpeed = car.rb.velocity.magnitude;
        // The car's factor is scaled down by .15, so 2 becomes 0.3.
        curSpeedFactor = car.curSpeedFactor * .15f;
        if (windAudio != null)
        {
            // Lerp clamps its t, so wind reaches full windVolume at a speed factor of 0.5.
            windAudio.volume = Mathf.Lerp(0, windVolume, curSpeedFactor * 2f);
        }
        if (waterAudio != null)
        {
            if (car.isOnWater)
            {
                waterAudio.volume = Mathf.Lerp(0, g.sfxVol, curSpeedFactor * 2f);
            }
            else
            {
                // A t of 0 always yields 0, which mutes the water sound off water.
                waterAudio.volume = Mathf.Lerp(0, g.sfxVol, 0f);
            }
        }
        if (skidAudio)
        {
            // Offroad driving forces the dirt clip; back on the road the level's ground type
            // returns.
            if (car.isOffroad
             && curGroundType != "dirt")
            {
                setSkidAudio("dirt");
            }
            else if (!car.isOffroad
                  && curGroundType != g.groundType)
            {
                setSkidAudio(g.groundType);
            }
            // A 10% decay each step fades the skid unless Skid keeps raising it: 1.0 falls to
            // about 0.35 after ten steps.
            skidAudio.volume *= .9f;
        }
        float pitchFactor = Sinerp(0, 5f, curSpeedFactor);
        if (car.throttle < 1)
        {
            pitchFactor = 0f;
        }
        pitchFactor += pitchFactor * Mathf.Clamp01(car.engineThrottle * 2f);
        // Engine pitch is 1 plus twice the speed factor, so 0.3 gives 1.6.
        SetPitch(1f + curSpeedFactor * 2f);
        prevPitchFactor = pitchFactor;
        // engineSrc
        if (engineRegSrc != null)
        {
            // Crossfade of the layers: at factor 0.5 with engineVol .5 and sfxVol 1, layers 0 and
            // 1 get 0.125 each and layer 2 gets 0.2; layer 2 only rises once the factor passes
            // 0.3.
            engineRegSrc[0].volume = (1f - curSpeedFactor) * .5f * engineVol * g.sfxVol;
            engineRegSrc[1].volume = curSpeedFactor * .5f * engineVol * g.sfxVol;
            engineRegSrc[2].volume = (curSpeedFactor - .3f) * 2f * engineVol * g.sfxVol;
            // Layer 2 follows layer 1's pitch.
            engineRegSrc[2].pitch = engineRegSrc[1].pitch;
        }
        if (windAudio)
        {
            windAudio.pitch = .5f + curSpeedFactor * 2f;
        }
        if (waterAudio)
        {
            waterAudio.pitch = .5f + curSpeedFactor * 2f;
        }
    }
    float Sinerp(float start, float end, float value)
    {
        // Ease-out curve: t of 0.5 maps to sin(45°) ≈ 0.707 of the range.
        return Mathf.Lerp(start, end, Mathf.Sin(value * Mathf.PI * .5f));
    }
    public void Skid(float vol)
    {
        if (!car.player.isPlayer)
        {
            return;
        }
        if (!skidAudio)
        {
            return;
        }
        vol *= skidVol;
        // Requests under 0.1 after scaling are ignored, so the decay in FixedUpdate takes over.
        if (vol < .1)
        {
            return;
        }
        skidAudio.volume = Mathf.Clamp01(vol);
    }
    public void jump()
    {
        carAudioJump.PlayOneShot(jumpSound, jumpVol);
    }
    int prevCrashFrame;
    void crash(double v)
    {
        if (!carAudio)
        {
            return;
        }
        // Only one crash per game frame plays, however many contacts report.
        if (prevCrashFrame == Game.cframe)
        { // block multihit
            return;
        }
        // The bands overlap, so v = 0.245 plays sounds 1 and 2 on separate sources; below 0.22
        // nothing plays.
        if (v >= .22 && v < .25)
        { // 3 lvl1 crash sounds
            carAudio.PlayOneShot(crashSnd1, 1f);
        }
        if (v >= .24 && v < .27)
        {
            carAudio2.PlayOneShot(crashSnd2, 1f);
        }
        if (v >= .26 && v < .31)
        {
            carAudio3.PlayOneShot(crashSnd3, 1f);
        }
        if (v >= .3 && v < .4)
        {// 3 lvl2 crash sounds
            carAudio.PlayOneShot(crashSnd4, 1f);
        }
        if (v >= .4 && v < .5)
        {
            carAudio2.PlayOneShot(crashSnd5, 1f);
        }
        if (v >= .5 && v < .6)
        {
            carAudio3.PlayOneShot(crashSnd6, 1f);
        }
        if (v >= .6 && v < .7)
        {// 3 lvl3 crash sounds
            carAudio.PlayOneShot(crashSnd7, 1f);
        }
        if (v >= .7 && v < .8)
        {
            carAudio2.PlayOneShot(crashSnd8, 1f);
        }
        if (v >= .8)
        {
            carAudio3.PlayOneShot(crashSnd9, 1f);
        }
        prevCrashFrame = Game.cframe;
    }
    void OnCollisionEnter(Collision col)
    {
        if (!car)
        { // All the sudden car got removed/destroyed and collisions reported after
            print("WARNING: car=" + car);
            return;
        }
        // Strength is relative speed times .01, clamped to 1, then scaled by how head-on the hit
        // is: 30 units per second head-on gives 0.3 (crashSnd4), and a glancing hit gives less.
        double v = Mathf.Clamp01(col.relativeVelocity.magnitude * .01f);
        // Collisions with no contact points make no spark and no sound.
        if (col.contacts.Length > 0)
        {
            v *= Mathf.Clamp01(Mathf.Abs(Vector3.Dot(col.relativeVelocity.normalized, col.contacts[0].normal)));
            if (car.fx_spark != null)
            {
                GameObject spark = Instantiate(car.fx_spark, col.contacts[0].point, Quaternion.identity) as GameObject;
                Destroy(spark, 1f);
            }
            crash(v);
        }
    }
    void SetPitch(float pitch)
    {
        // A pitch of zero or below is reported and not applied.
        if (pitch <= 0f)
        {
            print("WARNING: pitch=" + pitch);
            return;
        }
        if (engineRegSrc == null)
        {
            return;
        }
        foreach (AudioSource _src in engineRegSrc)
        {
            _src.pitch = pitch;
        }
    }
}
