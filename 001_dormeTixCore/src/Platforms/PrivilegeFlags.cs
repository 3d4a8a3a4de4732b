/*
 * Privilege attribute bits; SE_PRIVILEGE_VALID_ATTRIBUTES, 2147483655, equals 1 + 2 + 4 +
 * 2147483648, the other four bits combined.
 */
using System;

namespace dormeTix.Core.Platforms;

[Flags]
public enum PrivilegeFlags : uint
{
    SE_PRIVILEGE_ENABLED_BY_DEFAULT = 1u,
    SE_PRIVILEGE_ENABLED = 2u,
    SE_PRIVILEGE_REMOVED = 4u,
    SE_PRIVILEGE_USED_FOR_ACCESS = 2147483648u,
    SE_PRIVILEGE_VALID_ATTRIBUTES = 2147483655u
}
