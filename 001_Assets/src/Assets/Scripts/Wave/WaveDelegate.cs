public delegate void WaveDelegate(Wave wave);
