// Each sign beats the one before it (mod 3): Scissor beats Paper, Rock beats Scissor, Paper beats Rock. Paper is 0:
// the tutorial (HowToPlayPopupController) highlights Paper at the first button and makes button 0 pressable for it.
public enum RPS { Paper, Scissor, Rock }

// The letters of the enemy sequences in Resources/output, in the order of RPS.
#pragma warning disable CS8981 // the lower-case name is the one the scripts use
public enum rps { p, s, r }
