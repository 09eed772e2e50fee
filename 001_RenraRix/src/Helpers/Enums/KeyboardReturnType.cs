namespace RenraRix.Helpers.Enums {
    //
    // Summary:
    //     Used with Forms.Entry class to specify a keyboard return type.
    public enum KeyboardReturnType {
        //
        // Summary:
        //     Keyboard default "Return"
        Default = 0,
        //
        // Summary:
        //     Keyboard "Go"
        Go = 1,
        //
        // Summary:
        //     Keyboard "Google"
        Google = 2,
        //
        // Summary:
        //     Keyboard "Join"
        Join = 3,
        //
        // Summary:
        //     Keyboard "Next"
        Next = 4,
        //
        // Summary:
        //     Keyboard "Route"
        Route = 5,
        //
        // Summary:
        //     Keyboard "Search"
        Search = 6,
        //
        // Summary:
        //     Keyboard "Send"
        Send = 7,
        //
        // Summary:
        //     Keyboard "Yahoo"
        Yahoo = 8,
        //
        // Summary:
        //     Keyboard "Done"
        Done = 9,
        //
        // Summary:
        //     Keyboard "Emergency"
        EmergencyCall = 10,
        //for okay dialoguebox
        Continue
    }
}
