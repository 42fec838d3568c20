public delegate void ButtonListCallback(int index);
