// Names under which the code refers to types that stand elsewhere under another name.
global using SpawnTypes = SpawnType;
global using PopupSkipMatchable = PopupController;
global using PopupSpeedUpAdItem = PopupController;
