public enum ValueFormat {
    OptionHardcoded,
    Text,
    Decimal,
    Decimal_plus_80h,
    Decimal_with_format,
    Option,
    Flags,
    DateTime
}
