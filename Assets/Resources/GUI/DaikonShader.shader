// Placeholder of the UI shader (no rendering here).
