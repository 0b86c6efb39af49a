// CENTER is a segment that ends at no platform: a dock or mid-air.
public enum PlatformPosition { CENTER, PLATFORM_U_L, PLATFORM_U_C, PLATFORM_U_R, PLATFORM_D_L, PLATFORM_D_C, PLATFORM_D_R }
