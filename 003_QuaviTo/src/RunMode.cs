internal enum RunMode {
    Normal,
    Design,
    Generated
}
