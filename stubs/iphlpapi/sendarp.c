/*
 * Stand-in for SendARP from Windows' iphlpapi.dll, which the ARP plug-in calls. Built by the ARP
 * plug-in's project as iphlpapi.dll.so, the name under which .NET looks for "iphlpapi.dll" here.
 *
 * It makes the kernel resolve the IPv4 address (a datagram to its discard port) and answers the
 * MAC address from the kernel's neighbour table (/proc/net/arp), or an error code.
 */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define NO_ERROR 0
#define ERROR_BAD_NET_NAME 67
#define ERROR_INVALID_PARAMETER 87
#define ERROR_NOT_FOUND 1168
#define ATF_COM 0x02 /* a complete entry */

/* Looks the address up in /proc/net/arp; 1 with the MAC in mac when its entry is complete. */
static int lookup(const char *ip, unsigned char mac[6])
{
    char line[256], address[64], hw[64], mask[64], device[64];
    unsigned int type, flags, m[6];
    int found = 0;
    FILE *f = fopen("/proc/net/arp", "r");
    if (f == NULL)
        return 0;
    if (fgets(line, sizeof line, f) != NULL) {
        while (!found && fgets(line, sizeof line, f) != NULL) {
            if (sscanf(line, "%63s 0x%x 0x%x %63s %63s %63s", address, &type, &flags, hw, mask, device) == 6
                && strcmp(address, ip) == 0 && (flags & ATF_COM)
                && sscanf(hw, "%x:%x:%x:%x:%x:%x", &m[0], &m[1], &m[2], &m[3], &m[4], &m[5]) == 6) {
                for (int i = 0; i < 6; i++)
                    mac[i] = (unsigned char)m[i];
                found = 1;
            }
        }
    }
    fclose(f);
    return found;
}

/* DestIP holds the address in network byte order; SrcIP is not used. */
int SendARP(int DestIP, int SrcIP, unsigned char *pMacAddr, unsigned int *PhyAddrLen)
{
    struct sockaddr_in to;
    char ip[INET_ADDRSTRLEN];
    unsigned char mac[6];
    (void)SrcIP;
    if (pMacAddr == NULL || PhyAddrLen == NULL)
        return ERROR_INVALID_PARAMETER;
    if (*PhyAddrLen < 6)
        return ERROR_INVALID_PARAMETER;
    memset(&to, 0, sizeof to);
    to.sin_family = AF_INET;
    to.sin_port = htons(9);
    to.sin_addr.s_addr = (in_addr_t)DestIP;
    inet_ntop(AF_INET, &to.sin_addr, ip, sizeof ip);

    /* The kernel asks three times, a second apart, before it gives up. */
    for (int tries = 0; tries < 35; tries++) {
        if (lookup(ip, mac)) {
            memcpy(pMacAddr, mac, 6);
            *PhyAddrLen = 6;
            return NO_ERROR;
        }
        if (tries % 10 == 0) {
            int s = socket(AF_INET, SOCK_DGRAM, 0);
            if (s < 0)
                return ERROR_NOT_FOUND;
            sendto(s, "", 0, 0, (struct sockaddr *)&to, sizeof to);
            close(s);
        }
        usleep(100000);
    }
    return ERROR_BAD_NET_NAME;
}
