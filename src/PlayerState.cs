public enum PlayerState {
    Locked, 	//<-- player controller natural state, for level complete, title screen etc
    Ground, 	//<-- player is on the ground, can initiate jump
    TakeOff,	//<-- player is about to go airborn, this mode is to ensure the controller doesn't recognise the state as back on ground
    Air, 		//<-- player is in the air, special control over rotations
    Dead,		//<-- the player isn't controllable, falls ragdoll style
    LevelEnd,	//<-- player framed into the end, and is controllable
}
