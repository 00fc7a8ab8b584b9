/* Stands in for Windows' winmm.dll, which the scene scripts import for their frame timer.
   The build compiles it to winmm.dll.so, the name .NET on Linux looks for with "winmm.dll". */
#include <time.h>

/* Milliseconds from a monotonic clock; like the real one it wraps at 2^32. */
unsigned int timeGetTime(void)
{
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	return (unsigned int)(now.tv_sec * 1000u + now.tv_nsec / 1000000);
}

/* The timer is already as fine as it gets: always succeeds. */
unsigned int timeBeginPeriod(unsigned int period)
{
	(void)period;
	return 0;
}

/* Ends a timeBeginPeriod request; there is nothing to undo here. */
unsigned int timeEndPeriod(unsigned int period)
{
	(void)period;
	return 0;
}
