/*
 * Stand-in for Windows' user32.dll device notification, which Mono on Linux does not have.
 * Only the two members that Native declares. No system sends WM_DEVICECHANGE here, so
 * registering keeps nothing: it hands back a non-zero handle, and unregistering succeeds.
 */
#include <stdint.h>

void *RegisterDeviceNotification(void *hRecipient, void *notificationFilter, uint32_t flags)
{
    (void)notificationFilter;
    (void)flags;
    return hRecipient ? hRecipient : (void *)1;
}

uint32_t UnregisterDeviceNotification(void *handle)
{
    (void)handle;
    return 1;
}
