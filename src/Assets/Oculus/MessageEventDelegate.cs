public delegate void MessageEventDelegate();
